/*
 * Empty signal class: subscribers react only to its type being fired.
 */
namespace Signals
{
    public class TestRequestSignal
    {
    }
}
