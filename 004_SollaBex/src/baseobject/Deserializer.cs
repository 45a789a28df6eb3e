/*
 * Reads one value from an IInput by taking its next type code and calling the matching read
 * method, passing along the wanted .NET type. Array, map, object and dictionary reads receive this
 * Deserializer, so nested values come back through deserialize and the recursion follows the
 * data's nesting. Leading skip codes are consumed first, and any code without a branch yields
 * null.
 */
using System;
using SollaBex.amf3;
using System.Reflection;

namespace SollaBex.baseobject
{
    public class Deserializer
    {
        public Object deserialize(IInput input, Type target)
        {
            byte type = input.readDataType();

            // Loops until a non-skip code arrives, so any number of zero codes before a value is
            // consumed.
            while (type == DataTypes.CORE_SKIP)
            {
                //just ignore 0 types because it indicates empty input (e.g. whitespaces or EOF)
                type = input.readDataType();
            }

            Object ret = null;

            if (type == DataTypes.CORE_NULL)
            {
                ret = input.readNull(target);
            }
            else if (type == DataTypes.CORE_BOOLEAN)
            {
                ret = input.readBoolean(target);
            }
            else if (type == DataTypes.CORE_INTEGER)
            {
                ret = input.readInteger(target);
            }
            else if (type == DataTypes.CORE_NUMBER)
            {
                ret = input.readNumber(target);
            }
            else if (type == DataTypes.CORE_STRING)
            {
                // Only the exact Enum type matches here; a concrete enum type takes the plain
                // readString branch.
                if (target != null && target == typeof(Enum))
                {
                    string enumValue = input.readString(target);
                    // The string is used as the name of a property on the target type, and that
                    // property's getter is invoked with the type object as its target.
                    PropertyInfo myPropInfo = target.GetProperty(enumValue);
                    if (myPropInfo != null)
                    {
                        ret = myPropInfo.GetGetMethod().Invoke(target, null);
                    }
                    else
                    {
                        // Returns the read string when no property matches it.
                        ret = enumValue;
                    }
                }
                else
                {
                    ret = input.readString(target);
                }
            }
            else if (type == DataTypes.CORE_DATE)
            {
                ret = input.readDate(target);
            }
            else if (type == DataTypes.CORE_ARRAY)
            {
                // Container reads get this Deserializer so their elements go through the same
                // dispatch.
                ret = input.readArray(this, target);
            }
            else if (type == DataTypes.CORE_MAP)
            {
                ret = input.readMap(this, target);
            }
            else if (type == DataTypes.CORE_OBJECT)
            {
                ret = input.readObject(this, target);
            }
            else if (type == DataTypes.CORE_BYTEARRAY)
            {
                ret = input.readByteArray(target);
            }
            else if (type == DataTypes.CORE_VECTOR_INT)
            {
                // Vector reads receive neither the target type nor this Deserializer.
                ret = input.readVectorInt();
            }
            else if (type == DataTypes.CORE_VECTOR_UINT)
            {
                ret = input.readVectorUInt();
            }
            else if (type == DataTypes.CORE_VECTOR_NUMBER)
            {
                ret = input.readVectorNumber();
            }
            else if (type == DataTypes.CORE_VECTOR_OBJECT)
            {
                ret = input.readVectorObject();
            }
            else if (type == DataTypes.CORE_DICTIONARY)
            {
                ret = input.readDictionary(this, target);
            }
            else
            {
                // Unknown codes return null without reading anything more for that value.
                ret = null;
            }

            return ret;
        }
    }
}
