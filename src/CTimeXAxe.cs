/*
 * Builds an X axis whose axeCore is a new CTimeAxeCore.
 */
namespace IXRIRIO.LanroDor
{
public class CTimeXAxe : CXAxe
{
    public CTimeXAxe()
    {
        axeCore = new CTimeAxeCore();
    }
}
}
