// Stand-in for Facebook.Unity.IResult: the answer handed to an SDK callback.
namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	internal class FBResult : IResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }

		public FBResult(string rawResult, string error, bool cancelled)
		{
			RawResult = rawResult;
			Error = error;
			Cancelled = cancelled;
		}
	}
}
