// Stand-in for UniWeb's HTTP.Response: the status, headers and body of an answer.
using System.Text;

namespace HTTP
{
	public class Response
	{
		public int status;
		public Headers headers = new Headers();
		public byte[] bytes = new byte[0];

		public string Text { get { return Encoding.UTF8.GetString(bytes); } }
	}
}
