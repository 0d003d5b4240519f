/*
 * Holds one record of a class and a property, each with a name and a numeric ID, plus RegKey and
 * RegValue strings, all set through the constructor.
 */
#region NameSpaces

using System;

#endregion


namespace solvoDor.Service.iQNetScan
{
    public class Template
    {
        public String Class;
        public Int64 ClassID;
        public Int64 PropertyID;
        public String Property;
        public String RegKey;
        public String RegValue;

        public Template(String Class, Int64 ClassID, Int64 PropertyID, String Property, String RegKey, String RegValue)
        {
            // Parameters share the field names, so this. is needed; without it each parameter
            // would be assigned to itself and the fields would stay null or zero.
            this.Class = Class;
            this.ClassID = ClassID;
            this.PropertyID = PropertyID;
            this.Property = Property;
            this.RegKey = RegKey;
            this.RegValue = RegValue;
        }
    }
}
