/*
 * Immutable error record of a domain string, an integer code and optional extra data; the
 * two-argument constructor leaves the extra data null.
 */
using System;

namespace Sony.WirelessStudio.Models
{
    internal class ErrorInfo : ModelInterfaces.IError
    {
        public ErrorInfo(string domain, int code)
            : this(domain, code, null)
        {
        }

        public ErrorInfo(string domain, int code, object additionalInfo)
        {
            Domain = domain;
            Code = code;
            AdditionalInfo = additionalInfo;
        }

        public string Domain { get; }

        public int Code { get; }

        public object AdditionalInfo { get; }
        
        public override string ToString()
        {
            // A null AdditionalInfo formats as empty text, e.g. Domain=X Code=4 AdditionalInfo=.
            return String.Format("Domain={0} Code={1} AdditionalInfo={2}", 
                                Domain,
                                Code,
                                AdditionalInfo);
        }
    }
}
