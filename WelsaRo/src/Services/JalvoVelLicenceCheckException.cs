/*
 * Exception subtype with only a parameterless constructor; it adds no message or data.
 */
using System;

namespace WelsaRo.Services
{
    public class JalvoVelLicenceCheckException : Exception
    {
        public JalvoVelLicenceCheckException()
        {
        }
    }
}
