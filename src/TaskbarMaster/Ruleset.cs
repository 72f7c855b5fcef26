/*
 * Holds a named list of rule pairs that can be deep-copied and written through custom
 * serialization with a version number. Data without a name still loads, keeping the "Default"
 * name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TaskbarMaster
{
    [Serializable]
    public class Ruleset : ISerializable
    {
        public String Name{ get { return _Name; } }
        private String _Name = "Default";

        public IEnumerable<RulePair> RulePairs { get { return _RulePairs; } }
        private List<RulePair> _RulePairs;

        public Ruleset ()
        {
            _RulePairs = new List<RulePair>();
        }

        /// <summary>
        /// Each incoming pair is deep-copied, so the new ruleset shares no RulePair objects with
        /// the caller. A null sequence gives an empty list.
        /// </summary>
        public Ruleset (String name, IEnumerable<RulePair> rulePairs)
        {
            _Name = name;
            _RulePairs = new List<RulePair>();
            if (rulePairs != null) {
                foreach (RulePair rp in rulePairs) _RulePairs.Add (rp.CreateDeepCopy());
            }
        }

        /// <summary>
        /// Uses the copying constructor, which clones every pair.
        /// </summary>
        public Ruleset CreateDeepCopy()
        {
            return new Ruleset (_Name, _RulePairs);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Version 2 is the first to store Name.
            info.AddValue ("version", 2);
            info.AddValue ("RulePairs", _RulePairs);
            info.AddValue ("Name", _Name);
        }

        protected Ruleset (SerializationInfo info, StreamingContext context)
        {
            var version = info.GetInt32 ("version");
            _RulePairs = (List<RulePair>)info.GetValue("RulePairs", typeof(List<RulePair>));

            // Data with a version below 2 has no Name entry, so _Name keeps its "Default"
            // initializer.
            if (version >= 2) {
                _Name = info.GetString ("Name");
            }
        }
    }
}
