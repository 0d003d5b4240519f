/*
 * Lists alert conditions 0 to 2, and DeleteIfNoEmail sits apart on the high bit 0x80.
 */
using System.Windows.Forms;
using System.Timers;
using System.Security.Cryptography;

using solvoDor.iQNetScan.GUI;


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
