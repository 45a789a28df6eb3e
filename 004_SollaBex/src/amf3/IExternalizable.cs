/*
 * Contract for types that read and write their own state through IDataInput and IDataOutput.
 */
namespace SollaBex.amf3
{
	public interface IExternalizable
	{
		void readExternal(IDataInput input);
		void writeExternal(IDataOutput output);
	}
}
