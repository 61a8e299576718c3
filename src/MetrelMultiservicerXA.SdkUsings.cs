using Ion.Control.Interfaces;
using Ion.Control.Interfaces.Common;
using Ion.Control.Interfaces.Data;
using Ion.Instruments.Interfaces;
using Ion.Utils.Reflection;
using Ion.Utils.Win.IDI;
using Selvivo.Instruments.Functions.Crimpox;
using Selvivo.Instruments.Functions.MET;
using Selvivo.Instruments.Utils;

namespace Selvivo.Instruments
{
    public partial class MetrelMultiservicerXA : MetrelBetaGT
    {
    }
}
