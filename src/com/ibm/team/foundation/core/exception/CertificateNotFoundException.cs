/*
 * Exception carrying only a message, for a certificate that was not found.
 */
using System;

namespace com.ibm.team.foundation.core.exception
{
    public class CertificateNotFoundException : Exception
    {
        public CertificateNotFoundException(string message)
            : base(message)
        {
        }
    }
}
