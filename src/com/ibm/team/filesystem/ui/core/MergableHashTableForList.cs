namespace com.ibm.team.filesystem.ui.core {
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Helper class to add an existing (key-value) entry to the collections when value is of type 'List'
    /// </summary>
    /// <typeparam name="T">Element type of the list supplied as value to a Hashtable</typeparam>
    public class MergableHashTableForList<T> : Hashtable where T : class {

         /// <summary>
         /// When the key already exists, the given list is appended to the stored list instead of
         /// throwing; a new key stores the passed list itself, so it is shared, not copied.
         /// </summary>
         public override void Add(object key, object value) {

            var valueA = value as List<T>;
            if (ContainsKey(key)) { 
                var valueB = this[key] as List<T>;
                // value must be a List<T> here, or valueA is null and the loop throws.
                foreach (var t in valueA) {
                    valueB.Add(t);
                }                
            } else {
                base.Add(key, value);
            }
        }

    }
}
