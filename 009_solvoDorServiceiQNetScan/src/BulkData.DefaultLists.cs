using System.Collections;

namespace solvoDor.Service.iQNetScan
{
    partial class BulkData
    {
        /// <summary>
        /// Each call returns a new empty list, so callers can add to it without affecting other
        /// results.
        /// </summary>
        internal ArrayList DefaultSoftware()
        {
            ArrayList software = new ArrayList();
            return software;
        }

        internal ArrayList DefaultRisks()
        {
            ArrayList Risks = new ArrayList();
            return Risks;
        }


    }
}
