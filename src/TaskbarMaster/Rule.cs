/*
 * Holds one serializable matching rule made of a target, a criterion, a sort order and a text
 * value. IsMatch tests a string against it, and ToString renders it as a short English phrase. For
 * the RegEx criterion the pattern is compiled lazily and cached. A pattern that fails to compile
 * is remembered rather than rethrown, so IsMatch then returns false and RegexException reports the
 * error. Setting Value clears both caches. Serialization writes a version number plus the four
 * properties, and the protected constructor reads them back under the same names.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

namespace TaskbarMaster
{
    [Serializable]
    public class Rule : ISerializable
    {
        /// <summary>
        /// Cached compiled pattern filled by GetCreateRegex; stays null until first RegEx use or
        /// when compilation failed.
        /// </summary>
        Regex _Regex;
        /// <summary>
        /// Holds the compile error for the current value, so a bad pattern is attempted only once
        /// until Value changes.
        /// </summary>
        Exception _RegexException;


        public RuleTarget Target
        { get; protected set; }

        public RuleCriteria Criteria
        { get; protected set; }
        
        public RuleOrder Order
        { get; protected set; }


        string _Value = string.Empty;
        public string Value
        {
            get { return _Value; }
            protected set
            {
                // Clearing both caches makes the next RegEx match recompile from the new text
                // instead of reusing a pattern built from the old one.
                _Value = value;
                _Regex = null;
                _RegexException = null;
            }
        }

        public Rule(RuleTarget target)
        {
            Target = target;
            // A rule built from a target alone matches everything and leaves the order unsorted.
            Criteria = RuleCriteria.All;
            Order = RuleOrder.None;
            Value = string.Empty;
        }

        public Rule(RuleTarget target, RuleCriteria criteria, RuleOrder order, string value)
        {

            Target = target;
            Criteria = criteria;
            Order = order;
            Value = value;
        }

        public Rule CreateDeepCopy()
        {
            // Enums are values and strings are immutable, so the copy shares nothing mutable; its
            // regex caches start empty and rebuild on demand.
            return new Rule(Target, Criteria, Order, Value);
        }

        Regex GetCreateRegex()
        {
            if (Criteria != RuleCriteria.RegEx)
                return null;

            // Compilation runs at most once per Value, because after the attempt either the regex
            // or the exception is set and later calls skip the try.
            if (_Regex == null && _RegexException == null)
            {
                try
                {
                    // A pattern that is malformed or null throws here and is stored instead of
                    // escaping to the caller.
                    _Regex = new Regex(_Value, RegexOptions.Compiled);
                }
                catch (Exception ex)
                {
                    _RegexException = ex;
                }
            }

            return _Regex;
        }

        public Exception RegexException
        {
            get
            {
                if (Criteria != RuleCriteria.RegEx)
                    return null;

                // Forces the lazy compile so the property reports a bad pattern even before any
                // match has been tried.
                GetCreateRegex();

                return _RegexException;
            }
        }//  RegexException

        public bool IsMatch(string s)
        {
            switch (Criteria)
            {
                case RuleCriteria.All:
                    return true;

                // Equals and Contains compare ordinally and case-sensitively; for example, Value
                // "note" matches "notepad" under Contains but not under Equals.
                case RuleCriteria.Equals:
                    return (s == Value);

                case RuleCriteria.Contains:
                    return (s.Contains(Value));

                case RuleCriteria.RegEx:
                    // Reading RegexException already compiles the pattern, so when this check
                    // passes the call below returns the cached, non-null regex.
                    if (RegexException != null)
                        return false;

                    return GetCreateRegex().IsMatch(s);

                default:
                    throw new ApplicationException("Unknown Criteria");

            }//switch
        }//  IsMatch

        public override string ToString()
        {
            string rule = string.Empty;

            // Example: Target Window, Criteria Contains, Value "mail" and Order Descending give
            // "window contains 'mail' ( sorted in reverse )", while Criteria All drops the value
            // and gives just "all programs" or "all windows".
            if (Criteria == RuleCriteria.All)
            {
                switch (Target)
                {
                    case RuleTarget.Process:
                        rule += "all programs";
                        break;

                    case RuleTarget.Window:
                        rule += "all windows";
                        break;

                    default:
                        throw new ApplicationException("Unknown Target");
                }//sw
            }
            else
            {
                switch (Target)
                {
                    case RuleTarget.Process:
                        rule += "program ";
                        break;

                    case RuleTarget.Window:
                        rule += "window ";
                        break;

                    default:
                        throw new ApplicationException("Unknown Target");
                }//sw

                switch (Criteria)
                {
                    case RuleCriteria.Equals:
                        rule += "is ";
                        break;

                    case RuleCriteria.Contains:
                        rule += "contains ";
                        break;

                    case RuleCriteria.RegEx:
                        rule += "matches ";
                        break;

                    default:
                        throw new ApplicationException("Unknown Criteria");

                }//sw

                rule += "'" + Value + "'";
            }//If

            // The order suffix is added for both branches, and an order outside the three known
            // values throws rather than printing nothing.
            switch (Order)
            {
                case RuleOrder.Ascending:
                    rule += " ( sorted )";
                    break;

                case RuleOrder.Descending:
                    rule += " ( sorted in reverse )";
                    break;

                case RuleOrder.None:
                    break;

                default:
                    throw new ApplicationException("Unknown Process.Order");
            }//sw

            return rule;

        }//override

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The enums are stored as boxed values under their property names, alongside a fixed
            // version number of 1.
            info.AddValue("version", 1);
            info.AddValue("Target", Target);
            info.AddValue("Criteria", Criteria);
            info.AddValue("Order", Order);
            info.AddValue("Value", Value);
        }//  method

        protected Rule(SerializationInfo info, StreamingContext context)
        {
            // The version is read and discarded; the fields then come back under the names
            // GetObjectData wrote, and Value goes through its setter so the regex caches start
            // empty.
            info.GetInt32("version");
            Target = (RuleTarget)info.GetValue("Target", typeof(RuleTarget));
            Criteria = (RuleCriteria)info.GetValue("Criteria"
                , typeof(RuleCriteria));
            Order = (RuleOrder)info.GetValue("Order", typeof(RuleOrder));
            Value = info.GetString("Value");
        }//  ctor

    }
}
