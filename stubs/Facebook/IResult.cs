// Stand-in for the Facebook SDK's result interfaces: what a call to the service answers.
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }
}
