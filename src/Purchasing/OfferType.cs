/*
 * Offer kinds: Premium, Special or Fast; Premium is the default.
 */
namespace Purchasing
{
    public enum OfferType
    {
        Premium,
        Special,
        Fast
    }
}
