/*
 * WPF validation rules for text input. The base rule trims the text, accepts it only if it parses
 * as an integer greater than zero, and keeps the parsed value in a protected field. The derived
 * rule runs the base check first, then reads that field to also reject values above a limit set in
 * its constructor.
 */
using System;
using System.Windows.Controls;
using System.Globalization;
using com.ibm.team.scm.ui.resources;

    namespace com.ibm.team.scm.ui.validations
    {
        public class PosIntValidationRule : ValidationRule
        {
            /// <summary>
            /// Holds the value parsed by the latest Validate call; a failed parse leaves it at 0,
            /// and derived rules read it only after calling base.Validate.
            /// </summary>
            protected int _int = -1;

            public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
            {
                string strInt = value.ToString();
                if (!ReadIntegerValue(strInt, out _int))
                {
                    return new ValidationResult(false, SCMUILibraryResources.INTEGER_VALIDATION);
                }
                if (_int <= 0)
                {
                    return new ValidationResult(false, SCMUILibraryResources.POSITIVE_INTEGER_VALIDATION);
                }
                return new ValidationResult(true, null);
                
            }

            public static bool ReadIntegerValue(string strInt, out int result)
            {
                // Leading and trailing whitespace is removed, so " 5 " parses as 5.
                strInt = strInt.Trim();
                return int.TryParse(strInt, out result);
            }

        }

        public class MaxIntValidationRule : PosIntValidationRule
        {
            private int _limit;

            public MaxIntValidationRule(int limit)
            {
                _limit = limit;
            }

            public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
            {
                ValidationResult vr = base.Validate(value, cultureInfo);
                // Any failure gives the same range message, for example with a limit of 8: "abc"
                // fails the base check and "12" exceeds 8.
                if (!vr.IsValid || _int > _limit)
                {
                    return new ValidationResult(false, String.Format(SCMUILibraryResources.MAX_THREADS_VALIDATION, 0, _limit));
                }
                return vr;
            }
        }   
    }
