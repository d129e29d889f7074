namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Handle data of a variable that shows a driver object property: the object, the property's
    /// names at the driver and in the class library wrapper, the browse name and the value.
    /// </summary>
    public class CS7ADrvPropertyAddressInfo
    {
        public CS7ADrvPropertyAddressInfo(CDrvPropertyValueOfScalarType value, string drvObjectName, string wrapperPropertyName, string drvPropertyName, string browseName)
        {
            this.Value = value;
            this.DrvObjectName = drvObjectName;
            this.WrapperPropertyName = wrapperPropertyName;
            this.DrvPropertyName = drvPropertyName;
            this.BrowseName = browseName;
        }

        public CDrvPropertyValueOfScalarType Value { get; private set; }

        public string DrvObjectName { get; private set; }

        public string WrapperPropertyName { get; private set; }

        public string DrvPropertyName { get; private set; }

        public string BrowseName { get; private set; }
    }
}
