using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SneakVault.BusinessLogic.CustomTweaks
{
    /// <summary>
    /// Collection of custom tweaks.
    /// </summary>
    [Serializable]
    public class Tweaks : System.Collections.CollectionBase
    {
        #region (Constructor(s))
        /// <summary>
        /// Add keeps TweakCode unique within the collection.
        /// </summary>
        public Tweaks()
            : base()
        {

        }
        #endregion

        #region (Properties)
        public CustomTweak this[int index]
        {
            get
            {
                CustomTweak result = null;
                // An index outside 0 to Count-1 returns null instead of throwing.
                if (List.Count > index && index >= 0)
                {
                    result = (CustomTweak)List[index];
                }

                return result;

            }
        }

        public CustomTweak this[String code]
        {
            get
            {
                CustomTweak result = null;

                for (int i = 0; i < List.Count; i++)
                {
                    CustomTweak candidate = (CustomTweak)List[i];

                    // String.Equals is ordinal and case-sensitive. The first match wins, and no
                    // match returns null.
                    if (candidate.TweakCode.Equals(code))
                    {
                        result = candidate;
                        break;
                    }
                }

                return result;
            }
        }

        #endregion
        
        #region (Method(s))

        /// <summary>
        /// Clear's the enity's list
        /// </summary>
        public void Clear()
        {
            List.Clear();
        }

        /// <summary>
        /// Removes passed tweak from the list
        /// </summary>
        /// <param name="cTweak">Tweak to remove</param>
        public void Remove(CustomTweak cTweak)
        {
            if (List.Contains(cTweak))
                List.Remove(cTweak);
        }

        /// <summary>
        /// Deletes the tweak at passed index from the list 
        /// </summary>
        /// <param name="index">Zero base index</param>
        public void RemoveAt(int index)
        {
            // Only an index below Count is passed on. At or past Count, nothing happens.
            if (List.Count > index)
            {
                List.RemoveAt(index);
            }
        }

        /// <summary>
        /// Adds a new tweak to the list
        /// </summary>
        /// <param name="cTweak">Tweak to add</param>
        public void Add(CustomTweak cTweak)
        {
            // Rejects both the same instance and any tweak whose TweakCode is already present. A
            // rejected tweak is dropped without notice. cTweak must not be null.
            if (!Contains(cTweak) && !Contains(cTweak.TweakCode))
            {
                List.Add(cTweak);
            }
        }

        /// <summary>
        /// Add tweaks to the list
        /// </summary>
        /// <param name="cTweaks">CustomTweak array</param>
        public void AddRange(CustomTweak[] cTweaks)
        {
            // The first tweak with a given code is kept. Later ones with the same code, in the
            // array or already in the list, are skipped.
            foreach (CustomTweak cTweak in cTweaks)
            {
                Add(cTweak);
            }
        }

        /// <summary>
        /// Checks If the tweak is already in the list
        /// </summary>
        /// <param name="cTweak">tweak to check</param>
        /// <returns></returns>
        public bool Contains(CustomTweak cTweak)
        {
            return List.Contains(cTweak);
        }

        /// <summary>
        /// Cheks If the tweak identifyed by code is alredy in the list
        /// </summary>
        /// <param name="TweakCode">tweak code</param>
        /// <returns></returns>
        public bool Contains(string TweakCode)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (((CustomTweak)List[i]).TweakCode.Equals(TweakCode))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
