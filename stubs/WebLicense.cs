// STAND-IN for the licence library Jalsano.WebLicense and its licence server, which can't be had here.
// It always refuses: every access control of every financial year is false, and nothing throws.
namespace Jalsano.WebLicense
{
    public enum Access { Correction24, Correction26, Correction27, ABConcept }

    public class License
    {
        private static readonly License current = new License();

        public static License Current
        {
            get { return current; }
        }

        public LicenseFeatureYears Features
        {
            get { return new LicenseFeatureYears(); }
        }
    }

    public class LicenseFeatureYears
    {
        public LicenseFeatures this[int financialYear]
        {
            get { return new LicenseFeatures(); }
        }
    }

    public class LicenseFeatures
    {
        public AccessControlList AccessControls
        {
            get { return new AccessControlList(); }
        }
    }

    public class AccessControlList
    {
        public bool this[Access access]
        {
            get { return false; }
        }
    }
}
