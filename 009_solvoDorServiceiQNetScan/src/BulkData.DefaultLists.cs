/*
 * Both methods build a new empty ArrayList on each call, so no two callers share one list.
 */
using System.Collections;

namespace solvoDor.Service.iQNetScan
{
    partial class BulkData
    {
        internal ArrayList DefaultSoftware()
        {
            return new ArrayList();
        }

        internal ArrayList DefaultRisks()
        {
            return new ArrayList();
        }


    }
}
