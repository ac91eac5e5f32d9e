/*
 * Recognises plate-style profile strings by their leading prefix, using two prefix lists built in
 * the constructor from Constants. Each matcher removes spaces, then walks its list in order and
 * accepts the first prefix that the profile starts with and is longer than. Two of the matchers
 * also require the character right after the prefix to pass Tools.ConvertStringToInt. The prefix
 * found is reported through an out parameter. When prefixes overlap, list order decides which one
 * is reported.
 */
using System.Collections.Generic;
using IFCObjectsReader.Tools;

namespace IFCObjectsReader.Data
{
    public class SpecialCaseProfiles
    {
        public SpecialCaseProfiles()
        {
            SetSpecialCaseProfilePrefixes();
            SetSlabPrefixes();
        }

        /// <summary>
        /// Used by both rectangle-profile checks; its order matters because the first accepted
        /// prefix is the one returned.
        /// </summary>
        public List<string> ParametricRectangleProfileSpecialCasePrefixes { get; private set; }
        public List<string> SlabProfilePrefixes { get; private set; }

        /// <summary>
        /// Needs '*' or an 'x' in either case somewhere in the profile, then a listed prefix
        /// followed by a digit-like character. The out value stays empty whenever false is
        /// returned.
        /// </summary>
        public bool ProfileIsSpeciaCaseRectangleProfile(string profile, out string profilePrefix)
        {
            profilePrefix = string.Empty;

            if (string.IsNullOrEmpty(profile))
            {
                return false;
            }

            // This test runs before spaces are removed and does not care where the separator sits;
            // it only excludes strings with no dimension separator at all.
            if (!profile.Contains("*") && !profile.ToUpper().Contains("X"))
            {
                return false;
            }

            //PL500x20
            profile = profile.Replace(" ", string.Empty);

            foreach (string specialCasePrefix in ParametricRectangleProfileSpecialCasePrefixes)
            {
                // Requiring the profile to be strictly longer than the prefix guarantees there is
                // a character after it for Substring to read. For a prefix P, "P 500x20" becomes
                // "P500x20", and the character checked is "5".
                if (profile.Length > specialCasePrefix.Length && profile.StartsWith(specialCasePrefix))
                {
                    // Only one character is tested, so "P5abc" passes just as "P500x20" does.
                    var firstCharractorAfterPrefix = profile.Substring(specialCasePrefix.Length, 1);
                    var convertedSuccessfully = 0;
                    if (Tools.Tools.ConvertStringToInt(firstCharractorAfterPrefix, ref convertedSuccessfully))
                    {
                        profilePrefix = specialCasePrefix;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Like the rectangle check but with no '*' or 'x' requirement and with the slab list,
        /// which leaves out Constants.ProfileBlt.
        /// </summary>
        public bool SlabProfileHasPrefix(string profile, out string profilePrefix)
        {
            profilePrefix = string.Empty;

            if (string.IsNullOrEmpty(profile))
            {
                return false;
            }

            //PL500x20
            profile = profile.Replace(" ", string.Empty);

            foreach (var specialCasePrefix in SlabProfilePrefixes)
            {
                if (profile.Length > specialCasePrefix.Length && profile.StartsWith(specialCasePrefix))
                {
                    var firstCharractorAfterPrefix = profile.Substring(specialCasePrefix.Length, 1);
                    var convertedSuccessfully = 0;
                    if (Tools.Tools.ConvertStringToInt(firstCharractorAfterPrefix, ref convertedSuccessfully))
                    {
                        profilePrefix = specialCasePrefix;
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// A looser test: it only needs a listed prefix with at least one character after it. That
        /// character need not be numeric, and no separator is required.
        /// </summary>
        public bool ProfileHasSpecialRectangleProfilePrefix(string profile)
        {
            if (string.IsNullOrEmpty(profile))
            {
                return false;
            }

            //PL500x20
            profile = profile.Replace(" ", string.Empty);

            foreach (string specialCasePrefix in ParametricRectangleProfileSpecialCasePrefixes)
            {
                if (profile.Length > specialCasePrefix.Length && profile.StartsWith(specialCasePrefix))
                {
                    return true;
                }
            }

            return false;
        }

        private void SetSpecialCaseProfilePrefixes()
        {
            ParametricRectangleProfileSpecialCasePrefixes = new List<string>
                                                                {
                                                                    Constants.ProfilePl,
                                                                    Constants.ProfilePlt,
                                                                    Constants.ProfilePlate,
                                                                    Constants.ProfileBl,
                                                                    Constants.ProfileBpl,
                                                                    Constants.ProfileBlt,
                                                                    Constants.ProfileFl,
                                                                    Constants.ProfileFlt,
                                                                    Constants.ProfileFpl
                                                                };
        }

        private void SetSlabPrefixes()
        {
            // Same as the rectangle list except Constants.ProfileBlt, so a profile with only that
            // prefix passes the rectangle checks but not SlabProfileHasPrefix.
            SlabProfilePrefixes = new List<string>
                                      {
                                          Constants.ProfilePl,
                                          Constants.ProfilePlt,
                                          Constants.ProfilePlate,
                                          Constants.ProfileBl,
                                          Constants.ProfileBpl,
                                          Constants.ProfileFl,
                                          Constants.ProfileFlt,
                                          Constants.ProfileFpl
                                      };
        }
    }
}
