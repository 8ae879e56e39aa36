/*
 * Serializable data holder for the result of a license check, carrying validity and reset flags
 * plus descriptive text; it has no behavior.
 */
using System;

namespace TorsaFen.Meta.Modelo.Login
{
    [Serializable]
    public class Licenca
    {
        public bool BlackList { get; set; }
        public string CNPJ { get; set; }
        public string DescriptionReset { get; set; }
        public bool ExpiredReset { get; set; }
        public bool LicenseIsValid { get; set; }
        public string Message { get; set; }
    }
}
