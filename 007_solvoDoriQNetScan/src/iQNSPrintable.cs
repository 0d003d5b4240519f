/*
 * A two-member contract: a printability check and a print action.
 */
using System;

namespace solvoDor.iQNetScan
{
    public interface IQNSPrintable
    {
        Boolean IsPrintable();
        void Print();
    }
}
