// Stand-in for the cloud library's request result (not the library): the answer handed to a request's callback.
namespace CloudOnce
{
    public class CloudRequestResult<T>
    {
        public CloudRequestResult(T result)
        {
            Result = result;
        }

        public T Result { get; private set; }
    }
}
