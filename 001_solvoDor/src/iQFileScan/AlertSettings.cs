using System.Windows.Forms;
using System.Timers;
using System.Security.Cryptography;

using solvoDor.iQNetScan.DataControl;
using solvoDor.iQNetScan.GUI;

using Socket;
using Utility;

namespace solvoDor.iQFileScan
{
    public enum AlertSettings
    {
        Always = 0,
        FileCountGreater = 1,
        FileCountLess = 2,
        DeleteIfNoEmail = 0x80
    }
}
