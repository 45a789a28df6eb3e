/*
 * Extends BinaryReader with the AMF3 variable-length integer and overrides of multi-byte reads
 * whose byte order follows the Order property. When Order is LittleEndian, each override reads the
 * raw bytes, reverses them and decodes with BitConverter in host order; when it is BigEndian, the
 * plain BinaryReader method is used. Order starts as the host's own order.
 */
using System;
using System.IO;

namespace SollaBex.utils
{
    public class AMFBinaryReader : BinaryReader
    {

		private Boolean IsLittle;
		private ByteOrder mOrder;
		private byte[] bytes2 = new byte[2];
		private byte[] bytes4 = new byte[4];
		private byte[] bytes8 = new byte[8];
		private byte[] bytes16 = new byte[16];
	
		public AMFBinaryReader(Stream stream) :base(stream) {
			// Setting Order also sets IsLittle, which every override reads on each call.
			this.Order = System.BitConverter.IsLittleEndian ? ByteOrder.LittleEndian : ByteOrder.BigEndian;
		}
	
		public int ReadEncodedint ()
		{
			// Reads the AMF3 29-bit variable-length integer: 7-bit groups with the high group first,
			// and a fourth byte, when present, carries 8 bits.
			int result = 0;
			// Example: bytes 0x82 0x2C give (2 << 7) | 0x2C = 300, the inverse of
			// Output.putInteger.
			for (int i = 0; i < 3; i++) {
				byte b = this.ReadByte ();
				result = (result << 7) | (b & 0x7F);
				if ((b & 0x80) == 0)
					return result;
			}
			// Three bytes with the continuation bit set mean a fourth byte follows and supplies a
			// full 8 bits; the result is not sign-extended.
			return (result << 8) | this.ReadByte ();
		}
	
		public override Int16 ReadInt16 ()
		{			
			// On a little-endian host with the default Order, reversing the bytes before
			// BitConverter reads the stream value as big-endian.
			if (this.IsLittle){
				bytes2 = this.ReadBytes(2);
				Array.Reverse(bytes2);
				return BitConverter.ToInt16(bytes2, 0);
			}else{
				return base.ReadInt16();
			}

		}
	
		public override ushort ReadUInt16 ()
		{
			if (this.IsLittle){
				bytes2 = this.ReadBytes(2);
				Array.Reverse(bytes2);
				return BitConverter.ToUInt16(bytes2, 0);
			}else{
				return base.ReadUInt16();
			}
		}
	
		public override Int32 ReadInt32 ()
		{
			if (this.IsLittle){
				bytes4 = this.ReadBytes(4);
				Array.Reverse(bytes4);
				return BitConverter.ToInt32(bytes4, 0);
			}else{
				return base.ReadInt32();
			}
		}
	
		public override uint ReadUInt32 ()
		{
			if (this.IsLittle){
				bytes4 = this.ReadBytes(4);
				Array.Reverse(bytes4);
				return BitConverter.ToUInt32(bytes4, 0);
			}else{
				return base.ReadUInt32();
			}
		}

		public override Int64 ReadInt64 ()
		{
			if (this.IsLittle){
				bytes8 = this.ReadBytes(8);
				Array.Reverse(bytes8);
				return BitConverter.ToInt64(bytes8, 0);
			}else{
				return base.ReadInt64();
			}
		}

		public override UInt64 ReadUInt64 ()
		{
			if (this.IsLittle){
				bytes8 = this.ReadBytes(8);
				Array.Reverse(bytes8);
				return BitConverter.ToUInt64(bytes8, 0);
			}else{
				return base.ReadUInt64();
			}
		}
	
		public override Single ReadSingle ()
		{
			if (this.IsLittle){
				bytes4 = this.ReadBytes(4);
				Array.Reverse(bytes4);
				return BitConverter.ToSingle(bytes4, 0);
			}else{
				return base.ReadSingle();
			}
		}
	
		public override Double ReadDouble ()
		{
			if (this.IsLittle){
				bytes8 = this.ReadBytes(8);
				Array.Reverse(bytes8);
				return BitConverter.ToDouble(bytes8, 0);
			}else{
				return base.ReadDouble();
			}
		}

		public override Decimal ReadDecimal ()
		{
			if (this.IsLittle){
				bytes16 = this.ReadBytes(16);
				Array.Reverse(bytes16);
				// All 16 bytes are reversed as one block, then decoded by a separate BinaryReader
				// over that copy.
				MemoryStream st = new MemoryStream(bytes16);
				BinaryReader rw = new BinaryReader(st);
				return rw.ReadDecimal();
			}else{
				return base.ReadDecimal();
			}
		}
	
		public ByteOrder Order {
			get {
				return this.mOrder;
			}
			set {				
				this.mOrder = value;					
				// IsLittle is derived here and not stored on its own, so it always matches the
				// current Order.
				this.IsLittle = (this.mOrder == ByteOrder.LittleEndian);
			}
		}
	}
}
