using System;
using System.Runtime.Serialization;

namespace TELTATRA.BusinessCore.MessageData
{
    /// <summary>
    /// Outcome of an operation: whether it succeeded and, when not, why.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    [KnownType(typeof(NotificationResult))]
    public class GenericResult
    {
        public GenericResult()
        {
        }

        public GenericResult(bool succeeded)
        {
            Succeeded = succeeded;
        }

        public GenericResult(string error)
            : this(false, error)
        {
        }

        public GenericResult(Exception exception)
            : this(false, exception.Message)
        {
        }

        public GenericResult(bool succeeded, string error)
        {
            Succeeded = succeeded;
            Error = error;
        }

        [DataMember]
        public bool Succeeded { get; set; }

        [DataMember]
        public string Error { get; set; }
    }

    /// <summary>
    /// Outcome of an operation that gives a <typeparamref name="T"/>.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class GenericResult<T> : GenericResult
    {
        public GenericResult()
        {
        }

        public GenericResult(T result)
            : base(true)
        {
            Result = result;
        }

        public GenericResult(bool succeeded, string error)
            : base(succeeded, error)
        {
        }

        [DataMember]
        public T Result { get; set; }

        /// <summary>
        /// The result when the operation succeeded, else the default.
        /// </summary>
        public T ValidResult => Succeeded ? Result : default;
    }
}
