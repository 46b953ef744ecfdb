// Stand-in for the cloud library's request result (not the library): the answer handed to a request's callback.
namespace CloudOnce
{
    public class CloudRequestResult<T>
    {
        public CloudRequestResult(T result, string error = null)
        {
            Result = result;
            Error = error;
        }

        public T Result { get; private set; }

        public string Error { get; private set; }

        public bool HasError
        {
            get { return !string.IsNullOrEmpty(Error); }
        }
    }
}
