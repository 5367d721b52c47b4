/*
 * Defines the settings of one external compare tool and an abstract base that stores them, fills
 * them from per-tool defaults and maps them to preference keys. A concrete tool supplies the
 * defaults and a key suffix, and each stored key is a fixed prefix plus that suffix. The
 * constructor applies the defaults, and Clone copies every setting into a new instance. The
 * IsDefault methods compare each setting with its default, and ApplyPreference sets one setting
 * from a bare prefix and a string value.
 */
using System;

namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// Groups each capability flag with its executable and argument strings: two-way compare with
    /// local and remote arguments, three-way compare, and automatic resolve.
    /// </summary>
    public interface IExternalCompareTool
    {
        string Name { get; set; }

        string DisplayName { get; set; }

        //support file compare
        bool SupportsCompare { get; set; }

        string TwoWayExecutable { get; set; }

        string TwoWayLocalArguments { get; set; }

        string TwoWayRemoteArguments { get; set; }

        //support 3-way file compare
        bool SupportsThreeWayCompare { get; set; }

        string ThreeWayExecutable { get; set; }

        string ThreeWayArguments { get; set; }

        // support autoresolve
        bool SupportsAuto { get; set; }

        string AutoExecutable { get; set; }

        string AutoArguments { get; set; }
    }

    public abstract class AbstractCompareToolPreferences : ICompareToolPreferences, IExternalCompareTool
    {
        //
        // Keys for parsing preferences
        //
        public const string KEY_SUPPORTTWOWAYCOMPARE = "supporttwoway_";
        /// <summary>
        /// No prefix here begins with another, so the StartsWith tests in
        /// ExternalCompareToolPreferences.GetKeyPrefix select exactly one of them, whatever their
        /// order.
        /// </summary>
        public const string KEY_TWOWAYCOMPAREEXEC = "twowaycompareexec_";
        public const string KEY_TWOWAYLOCALARGS = "twowaylocalargs_";
        public const string KEY_TWOWAYREMOTEARGS = "twowayremoteargs_";

        public const string KEY_SUPPORTTHREEWAYCOMPARE = "supportthreeway_";
        public const string KEY_THREEWAYCOMPAREEXEC = "threewaycompareexec_";
        public const string KEY_THREEWAYCOMPAREARGS = "threewaycompareargs_";

        public const string KEY_SUPPORTAUTORESOLVE = "supportautoreslve_";
        public const string KEY_AUTORESOLVEEXEC = "autoresolveexec_";
        public const string KEY_AUTORESOLVEARGS = "autoresolveargs_";

        /// <summary>
        /// Concrete tools return the suffix appended to every key prefix, and
        /// ExternalCompareToolPreferences matches it case-insensitively to route a key to this
        /// tool.
        /// </summary>
        public abstract String KeySuffix();

        /// <summary>
        /// Must return a new instance of the concrete type, because Clone relies on it.
        /// </summary>
        public abstract ICompareToolPreferences CreateInstance();

        public abstract String GetDefaultName();

        public abstract bool GetDefaultSupportsCompare();

        public abstract String GetDefaultTwoWayCompareExecutable();

        public abstract String GetDefaultTwoWayLocalArgs();

        public abstract String GetDefaultTwoWayRemoteArgsCompare();

        public abstract bool GetDefaultSupportsThreeWayCompare();

        public abstract String GetDefaultThreeWayCompareExecutable();

        public abstract String GetDefaultThreeWayCompareArgs();

        public abstract bool GetDefaultSupportsAuto();

        public abstract String GetDefaultAutoExecutable();

        public abstract String GetDefaultAutoArgs();

        /// <summary>
        /// Calls the virtual SetDefault, which runs the abstract default getters before any derived
        /// constructor body, so those overrides must not depend on fields that the derived
        /// constructor sets.
        /// </summary>
        public AbstractCompareToolPreferences()
        {
            SetDefault();
        }

        public ICompareToolPreferences Clone()
        {
            // The new instance already holds defaults from its constructor, and PopulateFrom then
            // overwrites all twelve settings, so the clone matches this object.
            ICompareToolPreferences newPreferences = CreateInstance();
            newPreferences.PopulateFrom(this);
            return newPreferences;
        }

        public void PopulateFrom(ICompareToolPreferences fromTool)
        {
            // Copies each setting by assignment; strings are immutable, so sharing them does not
            // link the two objects.
            Name = fromTool.Name;
            DisplayName = fromTool.DisplayName;
            SupportsCompare = fromTool.SupportsCompare;
            TwoWayExecutable = fromTool.TwoWayExecutable;
            TwoWayLocalArguments = fromTool.TwoWayLocalArguments;
            TwoWayRemoteArguments = fromTool.TwoWayRemoteArguments;
            SupportsThreeWayCompare = fromTool.SupportsThreeWayCompare;
            ThreeWayExecutable = fromTool.ThreeWayExecutable;
            ThreeWayArguments = fromTool.ThreeWayArguments;
            SupportsAuto = fromTool.SupportsAuto;
            AutoExecutable = fromTool.AutoExecutable;
            AutoArguments = fromTool.AutoArguments;
        }

        /// <summary>
        /// Name is the identity that ExternalCompareToolPreferences uses in GetToolNamed and
        /// GetList; with duplicate names GetToolNamed returns the first match.
        /// </summary>
        public String Name { get; set; }

        public String DisplayName { get; set; }

        //support file compare
        public bool SupportsCompare { get; set; }

        public String TwoWayExecutable { get; set; }

        public String TwoWayLocalArguments { get; set; }

        public String TwoWayRemoteArguments { get; set; }

        //support 3-way file compare
        public bool SupportsThreeWayCompare { get; set; }

        public String ThreeWayExecutable { get; set; }

        public String ThreeWayArguments { get; set; }

        // support autoresolve
        public bool SupportsAuto { get; set; }

        public String AutoExecutable { get; set; }

        public String AutoArguments { get; set; }

        /// <summary>
        /// This is the only virtual key method, so a tool can supply a different key for the
        /// two-way support flag; the others always return prefix plus suffix, e.g. suffix "abc"
        /// gives "twowaycompareexec_abc".
        /// </summary>
        public virtual String KeySupportTwoWayCompare()
        {
            return KEY_SUPPORTTWOWAYCOMPARE + KeySuffix();
        }

        public String KeyTwoWayCompareExecutable()
        {
            return KEY_TWOWAYCOMPAREEXEC + KeySuffix();
        }

        public String KeyTwoWayLocalArgs()
        {
            return KEY_TWOWAYLOCALARGS + KeySuffix();
        }

        public String KeyTwoWayRemoteArgs()
        {
            return KEY_TWOWAYREMOTEARGS + KeySuffix();
        }

        public String KeySupportThreeWayCompare()
        {
            return KEY_SUPPORTTHREEWAYCOMPARE + KeySuffix();
        }

        public String KeyThreeWayCompareExecutable()
        {
            return KEY_THREEWAYCOMPAREEXEC + KeySuffix();
        }

        public String KeyThreeWayCompareArgs()
        {
            return KEY_THREEWAYCOMPAREARGS + KeySuffix();
        }

        public String KeySupportAuto()
        {
            return KEY_SUPPORTAUTORESOLVE + KeySuffix();
        }

        public String KeyAutoExecutable()
        {
            return KEY_AUTORESOLVEEXEC + KeySuffix();
        }

        public String KeyAutoArgs()
        {
            return KEY_AUTORESOLVEARGS + KeySuffix();
        }

        public virtual void SetDefault()
        {
            Name = GetDefaultName();
            // DisplayName starts equal to the default name, and the tool is not asked for a
            // separate default display name.
            DisplayName = Name;
            SupportsCompare = GetDefaultSupportsCompare();
            TwoWayExecutable = GetDefaultTwoWayCompareExecutable();
            TwoWayLocalArguments = GetDefaultTwoWayLocalArgs();
            TwoWayRemoteArguments = GetDefaultTwoWayRemoteArgsCompare();
            SupportsThreeWayCompare = GetDefaultSupportsThreeWayCompare();
            ThreeWayExecutable = GetDefaultThreeWayCompareExecutable();
            ThreeWayArguments = GetDefaultThreeWayCompareArgs();
            SupportsAuto = GetDefaultSupportsAuto();
            AutoExecutable = GetDefaultAutoExecutable();
            AutoArguments = GetDefaultAutoArgs();
        }

        //support file compare
        public bool IsDefaultSupportsCompare()
        {
            return (SupportsCompare == GetDefaultSupportsCompare());
        }

        public bool IsDefaultTwoWayCompareExecutable()
        {
            // string.Equals compares ordinally and case-sensitively and treats two nulls as equal,
            // so a setting and a default that are both null count as default.
            return string.Equals(TwoWayExecutable, GetDefaultTwoWayCompareExecutable());
        }

        public bool IsDefaultTwoWayLocalArgs()
        {
            return string.Equals(TwoWayLocalArguments, GetDefaultTwoWayLocalArgs());
        }

        public bool IsDefaultTwoWayRemoteArgs()
        {
            return string.Equals(TwoWayRemoteArguments, GetDefaultTwoWayRemoteArgsCompare());
        }

        //support 3-way file compare
        public bool IsDefaultSupportsThreeWayCompare()
        {
            // The three capability checks compare booleans directly, with no parsing involved.
            return (SupportsThreeWayCompare == GetDefaultSupportsThreeWayCompare());
        }

        public bool IsDefaultThreeWayCompareExecutable()
        {
            return string.Equals(ThreeWayExecutable, GetDefaultThreeWayCompareExecutable());
        }

        public bool IsDefaultThreeWayCompareArgs()
        {
            return string.Equals(ThreeWayArguments, GetDefaultThreeWayCompareArgs());
        }

        // support autoresolve
        public bool IsDefaultSupportsAuto()
        {
            return (SupportsAuto == GetDefaultSupportsAuto());
        }

        public bool IsDefaultAutoExecutable()
        {
            return string.Equals(AutoExecutable, GetDefaultAutoExecutable());
        }

        public bool IsDefaultAutoArgs()
        {
            return string.Equals(AutoArguments, GetDefaultAutoArgs());
        }

        /// <summary>
        /// Expects the bare prefix constant without the tool suffix; ExternalCompareToolPreferences
        /// strips the suffix and picks the tool before calling this, and a key that matches no case
        /// is ignored.
        /// </summary>
        public void ApplyPreference(String key, String value)
        {
            switch (key)
            {
                case AbstractCompareToolPreferences.KEY_SUPPORTTWOWAYCOMPARE:
                    bool w;
                    // A value that bool.TryParse rejects, such as "yes", leaves the flag
                    // unchanged, while "True" or "false" in any letter case is accepted.
                    if (bool.TryParse(value, out w))
                    {
                        SupportsCompare = w;
                    }
                    break;
                case AbstractCompareToolPreferences.KEY_TWOWAYCOMPAREEXEC:
                    // String settings are taken as given, including null or empty values.
                    TwoWayExecutable = value;
                    break;
                case AbstractCompareToolPreferences.KEY_TWOWAYLOCALARGS:
                    TwoWayLocalArguments = value;
                    break;
                case AbstractCompareToolPreferences.KEY_TWOWAYREMOTEARGS:
                    TwoWayRemoteArguments = value;
                    break;
                case AbstractCompareToolPreferences.KEY_SUPPORTTHREEWAYCOMPARE:
                    bool x;
                    if (bool.TryParse(value, out x))
                    {
                        SupportsThreeWayCompare = x;
                    }
                    break;
                case AbstractCompareToolPreferences.KEY_THREEWAYCOMPAREEXEC:
                    ThreeWayExecutable = value;
                    break;
                case AbstractCompareToolPreferences.KEY_THREEWAYCOMPAREARGS:
                    ThreeWayArguments = value;
                    break;
                case AbstractCompareToolPreferences.KEY_SUPPORTAUTORESOLVE:
                    bool y;
                    if (bool.TryParse(value, out y))
                    {
                        SupportsAuto = y;
                    }
                    break;
                case AbstractCompareToolPreferences.KEY_AUTORESOLVEEXEC:
                    AutoExecutable = value;
                    break;
                case AbstractCompareToolPreferences.KEY_AUTORESOLVEARGS:
                    AutoArguments = value;
                    break;
            }
        }
    }
}
