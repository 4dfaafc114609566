using System;
using System.Linq;
using System.Reflection;

namespace Valmebex.CommonLib
{
	/// <summary>
	/// This class allows you to specify the name of a property to be set along with an object. When the method SetValue(object receivingObject) is called with a receivingObject, the property is set.
	/// </summary>
    public class PropertySetter
    {
		/// <summary>
		/// The path to a property, normally relative.
		/// </summary>
        public String Path { get; set; }

		/// <summary>
		/// The value of a property.
		/// </summary>
        public object Value { get; set; }

		/// <summary>
		/// Construct a PropertySetter using a full path to a property and a value for that property. 
		/// </summary>
		/// <param name="path">The path of the property to change. This can be copied from the property editor in visual studio. OR a complete series of types and property names seperated by periods.</param>
		/// <param name="value">The value that the property will be set to.</param>
        public PropertySetter(String path, object value)
        {
            this.Path = path;
            this.Value = value;
        }

		/// <summary>
		/// Sets the value of the property named in the constructor on the receiving object. Naturally the receiving object needs to have the property specified. If not <c>false</c> is returned.
		/// </summary>
		/// <param name="receivingObject">The object that contains the property specified in the constructor.</param>
		public bool SetValue(object receivingObject)
		{
			return SetValue(receivingObject, Value, Path);
		}

		/// <summary>
		/// Sets the value of the property named in the constructor on the receiving object. Naturally the receiving object needs to have the property specified. If not <c>false</c> is returned. The value the property held before being set is returned in the inverseOperation variable.
		/// </summary>
		/// <param name="receivingObject">The object that contains the property specified in the constructor.</param>
		/// <param name="inverseOperation">A PropertySetter with the same Path holding the previous value of the property, for a possible rollback operation.</param>
		/// <remarks>inverseOperation is null if the receiving object is null or the path could not be resolved.</remarks>
        public bool SetValue(object receivingObject, out PropertySetter inverseOperation)
        {
            return SetValue(receivingObject, Value, Path, out inverseOperation);
        }

        /// <summary>
        /// Returns null when Path does not resolve. source must not be null.
        /// </summary>
        public PropertySetter GetCurrentState(object source)
        {
            PropertyInfo resultInfo;
            object target;
            if (TryResolvePath(Path, source, out resultInfo, out target))
            {
                return GetCurrentState(Path, target, resultInfo);
            }
            return null;
        }

        private static PropertySetter GetCurrentState(String path, object source, PropertyInfo property)
        {
            return new PropertySetter(path, property.GetValue(source, null));
        }

        public static bool TryResolvePath(String path, Type type, out PropertyInfo info)
        {
            object resultingObject = null;
            object resultingParent = null;
            // With no object, only the declared property types are walked.
            info = ResolvePath(path, type, resultingObject, out resultingParent);

            return info != null;
        }

        public static bool TryResolvePath(String path, object source, out PropertyInfo info, out object pathTarget)
        {
            // source must not be null, because its runtime type starts the walk.
            info = ResolvePath(path, source.GetType(), source, out pathTarget);

            // A null value partway along the path still resolves the PropertyInfo but leaves no
            // object to act on. That counts as failure.
            if (pathTarget != null && info != null)
            {
                return true;
            }

            return false;
        }

        private static PropertyInfo ResolvePath(String path, Type type, object source, out object pathTarget)
        {
            // Each segment must exactly name a public instance or static property, matched
            // case-sensitively. An empty segment, as in "A..B", fails.
            String[] propertyNames = path.Split('.');
            PropertyInfo resultInfo = null;
            pathTarget = null;
            Type currentType = type;
            object currentObject = source;

            for (int i = 0; i < propertyNames.Length; i++)
            {
                // Reads the previous segment's value before moving on. Once a value is null, the
                // walk continues on types only and pathTarget ends up null.
                if (resultInfo != null && currentObject != null)
                {
                    currentObject = resultInfo.GetValue(currentObject, null);
                }

                String pathToResolve = propertyNames[i];
                resultInfo = null;
                // Lookup uses the declared PropertyType, so a property that exists only on the
                // runtime value's subclass is not found.
                PropertyInfo[] info = currentType.GetProperties(BindingFlags.Public |
                                                                BindingFlags.Instance | BindingFlags.Static);

                foreach (PropertyInfo possibility in info)
                {
                    if (possibility.Name == pathToResolve)
                    {
                        resultInfo = possibility;
                        break;
                    }
                }

                if (resultInfo == null)
                {
                    return null;
                }
                currentType = resultInfo.PropertyType;
            }

            // pathTarget is the object that owns the last property, not that property's value. For
            // "A.B" it is the value of A.
            pathTarget = currentObject;
            return resultInfo;
        }

        public static bool SetValue(object receivingObject, object value, string path)
        {
            PropertySetter inv = new PropertySetter(String.Empty, null);
            return SetValue(receivingObject, value, path, out inv);
        }

        public static bool SetValue(object receivingObject, object value, string path, out PropertySetter inverseSetter)
        {
            inverseSetter = null;
            PropertyInfo resultInfo ;
            object resultObject = null;

            if (receivingObject == null)
            {
                return false;
            }

            bool success = TryResolvePath(path, receivingObject, out resultInfo, out resultObject);

            if (success)
            {
                // The old value is read before the set, and the inverse is returned even if the
                // set then fails. A getter that throws here is outside the try, so its exception
                // reaches the caller.
                inverseSetter = GetCurrentState(path, resultObject, resultInfo);

                try
                {
                    // A wrong value type or a property with no setter throws, and that gives
                    // false.
                    resultInfo.SetValue(resultObject, value, null);
                    return true;
                }
                catch (Exception)
                {
                }

            }
            return false;
        }

        /// <summary>
        /// Two setters are equal when their paths match, whatever their values.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PropertySetter)
            {
                return this.Path == (obj as PropertySetter).Path;
            }
            return base.Equals(obj);
        }

        public bool CheckValue(object source)
        {
            PropertyInfo resultInfo = null;
            object resultObject = null;
            if(TryResolvePath(Path, source, out resultInfo, out resultObject))
            {
                object checkValue = resultInfo.GetValue(resultObject, null);
                // object.Equals compares boxed values by type as well, so an int 1 and a long 1 do
                // not match.
                return (object.Equals(checkValue, Value)) ? true : false;
            }

            return false;
        }
    }
}
