using System.Collections.Generic;
using System.Linq;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The result of a command: its content is the error (or errors), and a null content is success.
    /// </summary>
    /// <typeparam name="T">The type of the content.</typeparam>
    public class Result<T>
    {
        public Result(T content)
        {
            Content = content;
        }

        public T Content { get; }

        public bool IsSuccess() => Content == null;

        public bool IsFailure() => !IsSuccess();

        /// <summary>
        /// Whether the content is, or holds, the common error with this code.
        /// </summary>
        public bool Is(CommonError.Code code)
        {
            bool matches(IError error) => error != null && error.Domain == CommonError.Domain && error.Code == (int)code;
            return Content is IError single ? matches(single) : Content is IEnumerable<IError> errors && errors.Any(matches);
        }
    }
}
