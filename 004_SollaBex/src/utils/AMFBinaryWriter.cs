/*
 * BinaryWriter whose multi-byte numeric writes reverse their bytes when Order is LittleEndian,
 * which the constructor picks on little-endian hosts. The base class lays values out
 * little-endian, so on such a host reversing the bytes and then rebuilding the value makes the
 * stream receive the most significant byte first. With Order set to BigEndian, the base output is
 * left as it is. Writes of bytes, booleans, chars and strings are not overridden and go through
 * the base class unchanged.
 */
using System;

namespace SollaBex.utils
{
	public class AMFBinaryWriter : System.IO.BinaryWriter
	{
		public AMFBinaryWriter(System.IO.Stream stream) : base(stream)
		{
			Order = System.BitConverter.IsLittleEndian ? ByteOrder.LittleEndian : ByteOrder.BigEndian;
		}
		//---
		private bool IsLittle;

		private ByteOrder mOrder;

		/// <summary>
		/// Setting Order also refreshes IsLittle, the flag every numeric override checks, so a
		/// change takes effect on the next write.
		/// </summary>
		public ByteOrder Order
		{
			get
			{
				return mOrder;
			}
			set
			{
				mOrder = value;
				IsLittle = mOrder == ByteOrder.LittleEndian;
			}
		}

		//---
		public override void Write(short value)
		{
			if (IsLittle)
			{
				// Example on a little-endian host: 0x1234 gives bytes 34 12, which are reversed to
				// 12 34 and read back as 0x3412, and the base writes that as 12 34.
				bytes2 = BitConverter.GetBytes(value);
				Array.Reverse(bytes2);
				base.Write(BitConverter.ToInt16(bytes2, 0));
			}
			else
			{
				base.Write(value);
			}
		}

		//---
		public override void Write(ushort value)
		{
			if (IsLittle)
			{
				bytes2 = BitConverter.GetBytes(value);
				Array.Reverse(bytes2);
				base.Write(BitConverter.ToUInt16(bytes2, 0));
			}
			else
			{
				base.Write(value);
			}
		}

		//---
		public override void Write(int value)
		{
			if (IsLittle)
			{
				bytes4 = BitConverter.GetBytes(value);
				Array.Reverse(bytes4);
				base.Write(BitConverter.ToInt32(bytes4, 0));
			}
			else
			{
				base.Write(value);
			}
		}

		//---
		public override void Write(uint value)
		{
			if (IsLittle)
			{
				bytes4 = BitConverter.GetBytes(value);
				Array.Reverse(bytes4);
				base.Write(BitConverter.ToUInt32(bytes4, 0));
			}
			else
			{
				base.Write(value);
			}
		}

		//---
		public override void Write(long value)
		{
			if (IsLittle)
			{
				bytes8 = BitConverter.GetBytes(value);
				Array.Reverse(bytes8);
				base.Write(BitConverter.ToInt64(bytes8, 0));
			}
			else
			{
				base.Write(value);
			}
		}

		//---
		public override void Write(ulong value)
		{
			if (IsLittle)
			{
				bytes8 = BitConverter.GetBytes(value);
				Array.Reverse(bytes8);
				base.Write(BitConverter.ToUInt64(bytes8, 0));
			}
			else
			{
				base.Write(value);
			}
		}

		//---
		public override void Write(float value)
		{
			if (IsLittle)
			{
				bytes4 = BitConverter.GetBytes(value);
				Array.Reverse(bytes4);
				base.Write(BitConverter.ToSingle(bytes4, 0));
			}
			else
			{
				base.Write(value);
			}
		}

		//---
		public override void Write(double value)
		{
			if (IsLittle)
			{
				bytes8 = BitConverter.GetBytes(value);
				Array.Reverse(bytes8);
				base.Write(BitConverter.ToDouble(bytes8, 0));
			}
			else
			{
				base.Write(value);
			}
		}

		//---
		public override void Write(decimal value)
		{
			if (IsLittle)
			{
				// BitConverter has no decimal overload, so the 16 bytes come from a temporary
				// BinaryWriter; the whole block is reversed as one unit and written raw.
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				System.IO.BinaryWriter wr = new System.IO.BinaryWriter(ms);
				wr.Write(value);
				bytes16 = ms.ToArray();
				Array.Reverse(bytes16);
				base.Write(bytes16);
			}
			else
			{
				base.Write(value);
			}
		}
		//---
		private byte[] bytes2 = new byte[2], bytes4 = new byte[4], bytes8 = new byte[8], bytes16 = new byte[16];
		//---
	}
}
