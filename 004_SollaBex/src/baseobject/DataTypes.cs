/*
 * Defines the single-byte data type codes used between the deserializer and its inputs, along with
 * helpers that name a code and sort codes into ranges. Core codes name concrete value kinds; the
 * CUSTOM_*_MASK values start blocks of sixteen codes, and toStringValue reports any code in a
 * block as the block name plus its offset. Deserializer dispatches on these codes, so the two must
 * agree on every value.
 */
using System;
using System.Collections.Generic;

namespace SollaBex.baseobject
{
    public class DataTypes
    {
        public const byte CORE_SKIP = 0x00;
        public const byte CORE_NULL = 0x01;
        public const byte CORE_BOOLEAN = 0x02;
        public const byte CORE_NUMBER = 0x03;
        public const byte CORE_STRING = 0x04;
        public const byte CORE_DATE = 0x05;
        public const byte CORE_ARRAY = 0x06;
        public const byte CORE_MAP = 0x07;
        public const byte CORE_XML = 0x08;
        public const byte CORE_OBJECT = 0x09;
        public const byte CORE_BYTEARRAY = 0x10;
        public const byte CORE_VECTOR_INT = 0x3D;
        public const byte CORE_VECTOR_UINT = 0x3E;
        public const byte CORE_VECTOR_NUMBER = 0x3F;
        public const byte CORE_VECTOR_OBJECT = 0x40;
        public const byte CORE_DICTIONARY = 0x41;
        public const byte OPT_REFERENCE = 0x11;
        public const byte CUSTOM_MOCK_MASK = 0x20;
        public const byte CUSTOM_AMF_MASK = 0x30;
        public const byte CUSTOM_RTMP_MASK = 0x40;
        public const byte CUSTOM_JSON_MASK = 0x50;
        public const byte CUSTOM_XML_MASK = 0x60;
        public const byte CORE_INTEGER = 0x70;

        /// <summary>
        /// Explicit cases are checked before the ranges, so codes such as CORE_VECTOR_INT (0x3D)
        /// and CORE_VECTOR_OBJECT (0x40) get their own names even though they fall inside a custom
        /// block.
        /// </summary>
        public static String toStringValue(byte dataType)
        {
            switch (dataType)
            {
                case CORE_SKIP: return "skip";

                case CORE_NULL: return "null";

                case CORE_BOOLEAN: return "Boolean";

                case CORE_NUMBER: return "Number";

                case CORE_STRING: return "String";

                case CORE_DATE: return "Date";

                case CORE_ARRAY: return "Array";

                case CORE_MAP: return "List";

                case CORE_XML: return "XML";

                case CORE_OBJECT: return "Object";

                case CORE_BYTEARRAY: return "ByteArray";

                case CORE_VECTOR_INT: return "Vector<int>";

                case CORE_VECTOR_UINT: return "Vector<uint>";

                case CORE_VECTOR_NUMBER: return "Vector<Number>";

                case CORE_VECTOR_OBJECT: return "Vector<Object>";

                case OPT_REFERENCE: return "Reference";

                default:

                    // Example: 0x23 is in the mock block and returns "MOCK[3]".
                    if (dataType >= CUSTOM_MOCK_MASK && dataType < CUSTOM_AMF_MASK)
                    {
                        return "MOCK[" + (dataType - CUSTOM_MOCK_MASK) + ']';
                    }

                    if (dataType >= CUSTOM_AMF_MASK && dataType < CUSTOM_RTMP_MASK)
                    {
                        return "AMF[" + (dataType - CUSTOM_AMF_MASK) + ']';
                    }

                    if (dataType >= CUSTOM_RTMP_MASK && dataType < CUSTOM_JSON_MASK)
                    {
                        return "RTMP[" + (dataType - CUSTOM_RTMP_MASK) + ']';
                    }

                    if (dataType >= CUSTOM_JSON_MASK && dataType < CUSTOM_XML_MASK)
                    {
                        return "JSON[" + (dataType - CUSTOM_JSON_MASK) + ']';
                    }

                    // Anything left reports an offset from 0x60; CORE_INTEGER (0x70) has no case
                    // of its own and returns "XML[16]".
                    return "XML[" + (dataType - CUSTOM_XML_MASK) + ']';
            }
        }

        /// <summary>
        /// Checks type range
        /// </summary>
        /// <param name="type"></param>

        public static bool isBasicType(byte type)
        {
            // Covers 0x00 through 0x05, which includes the skip and null codes.
            return type <= CORE_DATE;
        }

        /// <summary>
        /// Checks type range
        /// </summary>
        /// <param name="type"></param>

        public static bool isComplexType(byte type)
        {
            // Covers 0x06 through 0x09 only; the byte array, vector and dictionary codes are
            // outside this range.
            return type >= CORE_ARRAY && type <= CORE_OBJECT;
        }

        /// <summary>
        /// Checks type range
        /// </summary>
        /// <param name="type"></param>

        public static bool isCustomType(byte type)
        {
            // Starts at 0x30, so the mock block 0x20 to 0x2F is not custom, while the vector
            // codes, CORE_DICTIONARY and CORE_INTEGER are.
            return type >= CUSTOM_AMF_MASK;
        }

        
    }
}
