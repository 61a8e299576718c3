using Ion.Communication;

namespace Selvivo.Instruments
{
    public partial class MetrelMultiservicerXA : MetrelBetaGT
    {
    }
}
