using System;

namespace ZenviNia.SolviFen
{
    /// <summary>Texts about the product's licence.</summary>
    public static class ProductInfo
    {
        public static string LicenseMessage { get { return "A licence for this product is required; none is installed."; } }
    }

    /// <summary>Session settings of the model tools.</summary>
    public class ModelInformation
    {
        private static readonly ModelInformation mInstance = new ModelInformation();
        public static ModelInformation Instance { get { return mInstance; } }
        /// <summary>When set, a refused licence is reported without a message box.</summary>
        public bool bSuppressLicense;
    }

    /// <summary>
    /// Licence checks. No licence key is held and none is read, so every validation refuses: the
    /// level answered is never FREE and the error names what is missing.
    /// </summary>
    public class Licensing
    {
        public enum VALIDATE { NONE, FREE }

        private static readonly Licensing mCurrent = new Licensing();
        public static Licensing Current { get { return mCurrent; } }

        private Licensing() { }

        private VALIDATE Refuse(string level, ref string error)
        {
            error = "No valid " + level + " licence. " + ProductInfo.LicenseMessage;
            return VALIDATE.NONE;
        }
        public VALIDATE ValidateFree(ref string error) { return Refuse("free", ref error); }
        public VALIDATE ValidatePartial(ref string error) { return Refuse("partial", ref error); }
        public VALIDATE ValidateBasic() { string error = ""; return Refuse("basic", ref error); }
        public VALIDATE ValidateFallback() { string error = ""; return Refuse("fallback", ref error); }
    }
}
