/*
 * Exception for WFD validation failures with the usual four constructors. Together with the
 * Serializable attribute, the protected constructor lets instances be restored from serialized
 * data.
 */
using System;
using System.Runtime.Serialization;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    [Serializable]
    public class WFDValidationException : Exception
    {
        public WFDValidationException() { }
        public WFDValidationException(string message) : base(message) { }
        public WFDValidationException(string message, Exception inner) : base(message, inner) { }
        protected WFDValidationException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
