/*
 * Holds an ordered list of PropertySetter entries and applies, checks or snapshots them as a group
 * against one target object. Set applies every entry in order to the same target and collects each
 * entry's prior state into a second collection, which can later be passed to Set to undo the
 * changes. Merge combines two collections by Path only, because PropertySetter.Equals compares
 * nothing else.
 */
using System;
using System.Collections.Generic;

namespace Valmebex.CommonLib
{
    public class PropertySetterCollection : List<PropertySetter>
    {
        public PropertySetterCollection()
            : base()
        {

        }
        public PropertySetterCollection(IEnumerable<PropertySetter> collection)
            : base(collection)
        {

        }

        public PropertySetterCollection Merge(PropertySetterCollection secondaryCollection)
        {
            return Merge(this, secondaryCollection);
        }

        /// <summary>
        /// All items in all collections are merged. Items not present are added to the collection.
        /// </summary>
        /// <param name="collectionOne">The primary collection to be merged</param>
        /// <param name="collectionTwo">The secondary collection to be merged</param>
        public static PropertySetterCollection Merge(PropertySetterCollection collectionOne, PropertySetterCollection collectionTwo)
        {
            // Neither input is changed; the result is a new list that starts with every entry of
            // the first collection.
            PropertySetterCollection resultCollection = new PropertySetterCollection();

            resultCollection.AddRange(collectionOne);

            foreach (PropertySetter setter2 in collectionTwo)
            {
                bool found = false;
                // Matching is by Path alone, so when both collections hold the same path the first
                // collection's value wins. Example: first {A=1}, second {A=2, B=3} gives {A=1,
                // B=3}. Entries of the second collection are compared only with the first, so
                // repeats inside the second are all added.
                foreach (PropertySetter setter1 in collectionOne)
                {
                    if (setter2.Equals(setter1))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    resultCollection.Add(setter2);
                }
            }

            return resultCollection;
        }

        public bool Set(object target)
        {
            PropertySetterCollection inv;
            return this.Set(target, out inv);
        }

        public bool Set(object target, out PropertySetterCollection inverseOperation)
        {
            inverseOperation = new PropertySetterCollection();

            bool allSetSuccess = true;
            PropertySetter inv;

            foreach (PropertySetter setter in this)
            {
                // A failure does not stop the loop, so later entries are still applied.
                if (!setter.SetValue(target, out inv))
                {
                    allSetSuccess = false;
                }
                // The inverse is added even on failure: it is null when the path did not resolve,
                // and holds the captured old value when the setter threw. This keeps the inverse
                // list the same length and order as this one.
                inverseOperation.Add(inv);
            }

            return allSetSuccess;
        }

        public bool CheckValues(object target)
        {
            // An empty collection returns false rather than vacuously true.
            if (this.Count == 0)
            {
                return false;
            }

            foreach (PropertySetter setter in this)
            {
                // Stops at the first entry whose current value differs from its Value.
                if (!setter.CheckValue(target))
                {
                    return false;
                }
            }

            return true;
        }

        public PropertySetterCollection GetCurrentState(object source)
        {
            PropertySetterCollection collection = new PropertySetterCollection();

            foreach (PropertySetter prop in this)
            {
                // An entry whose path does not resolve adds null, so positions stay aligned with
                // this collection.
                collection.Add(prop.GetCurrentState(source));
            }

            return collection;
        }
    }
}
