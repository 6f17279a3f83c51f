/// <summary>
/// Load kinds: altTab or NEW; altTab is zero, the default value.
/// </summary>
public enum LoadType
{
    altTab,
    NEW
}
