using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading.Tasks;

namespace TELTATRA.BusinessCore.WCF
{
    /// <summary>
    /// Mono's WCF does not run Task-based operations: a server method that returns a Task answers with a serialization fault, and a
    /// client calling XAsync of a contract that also has X sends a wrong body. These mends make both work. On .NET, where a Task
    /// operation is merged with its twin and its return part already has the result type, they find nothing to change.
    /// </summary>
    public static class MonoTaskOperations
    {
        /// <summary>
        /// Before the host opens: each operation returning Task or Task&lt;T&gt; replies with T (or nothing) and is invoked to completion.
        /// </summary>
        public static void ApplyToService(ServiceHost host)
        {
            foreach (var operation in host.Description.Endpoints.SelectMany(e => e.Contract.Operations))
            {
                // Messages[1] is the reply. One-way operations have only the request, so they give
                // null and are skipped.
                var reply = operation.Messages.Count > 1 ? operation.Messages[1].Body : null;
                var resultType = ResultType(reply?.ReturnValue?.Type);
                // This check makes applying twice to the same description harmless.
                if (resultType == null || operation.Behaviors.Contains(typeof(TaskInvokerBehavior)))
                    continue;
                // Changing the type makes the serializer write T instead of trying to serialize
                // the Task.
                SetResultType(reply, resultType);
                operation.Behaviors.Add(new TaskInvokerBehavior());
            }
        }

        /// <summary>
        /// Before the first call: each operation returning Task or Task&lt;T&gt; takes the body names and return part of its sync twin
        /// (same action), or replies with T when it has none, and its reply is handed back as a completed task.
        /// </summary>
        public static void ApplyToClient(ServiceEndpoint endpoint)
        {
            var operations = endpoint.Contract.Operations;
            foreach (var operation in operations)
            {
                var resultType = ResultType(operation.Messages.Count > 1 ? operation.Messages[1].Body.ReturnValue?.Type : null);
                if (resultType == null || operation.Behaviors.Contains(typeof(TaskFormatterBehavior)))
                    continue;
                // The twin is the other operation with the same request action whose reply is not
                // a Task. For example, GetAsync and Get both send ".../Get".
                var twin = operations.FirstOrDefault(o => o != operation && o.Messages[0].Action == operation.Messages[0].Action &&
                                                          (o.Messages.Count < 2 || ResultType(o.Messages[1].Body.ReturnValue?.Type) == null));
                if (twin != null)
                {
                    // Copies wrapper names message by message, up to the shorter list, so the
                    // request body is named as the sync operation's is.
                    for (var i = 0; i < operation.Messages.Count && i < twin.Messages.Count; i++)
                    {
                        operation.Messages[i].Body.WrapperName = twin.Messages[i].Body.WrapperName;
                        operation.Messages[i].Body.WrapperNamespace = twin.Messages[i].Body.WrapperNamespace;
                    }
                }
                if (twin != null && twin.Messages.Count > 1)
                {
                    // Takes the twin's whole return part (name, namespace and type T), so the
                    // reply is read as the twin's reply would be.
                    operation.Messages[1].Body.ReturnValue = twin.Messages[1].Body.ReturnValue;
                }
                else
                {
                    // Messages[1] exists here, because a non-null resultType required a reply.
                    SetResultType(operation.Messages[1].Body, resultType);
                }
                operation.Behaviors.Add(new TaskFormatterBehavior(resultType));
            }
        }

        /// <summary>
        /// The reply carries <paramref name="resultType"/>, or nothing for void.
        /// </summary>
        private static void SetResultType(MessageBodyDescription reply, Type resultType)
        {
            // For void, the reply carries no return part at all.
            if (resultType == typeof(void))
                reply.ReturnValue = null;
            else
                reply.ReturnValue.Type = resultType;
        }

        /// <summary>
        /// The T of Task&lt;T&gt;, void for Task, null for any other type.
        /// </summary>
        private static Type ResultType(Type type)
        {
            if (type == typeof(Task))
                return typeof(void);
            // Only Task and exactly Task<T> count. For example, ValueTask<T> gives null and is
            // left unchanged.
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) ? type.GetGenericArguments()[0] : null;
        }

        private abstract class OperationBehavior : IOperationBehavior
        {
            public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
            {
            }

            public virtual void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
            {
            }

            public virtual void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
            {
            }

            public void Validate(OperationDescription operationDescription)
            {
            }
        }

        private class TaskInvokerBehavior : OperationBehavior
        {
            public override void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation) =>
                dispatchOperation.Invoker = new TaskInvoker(dispatchOperation.Invoker);
        }

        /// <summary>
        /// Calls the inner invoker, waits for its task and returns the task's result.
        /// </summary>
        private class TaskInvoker : IOperationInvoker
        {
            private readonly IOperationInvoker _inner;

            public TaskInvoker(IOperationInvoker inner)
            {
                _inner = inner;
            }

            /// <summary>
            /// Because this is true, the dispatcher only calls Invoke. InvokeBegin and InvokeEnd
            /// throw.
            /// </summary>
            public bool IsSynchronous => true;

            public object[] AllocateInputs() => _inner.AllocateInputs();

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                var task = (Task)_inner.Invoke(instance, inputs, out outputs);
                // Blocks a dispatcher thread until the task ends. A faulted task rethrows its own
                // exception, which becomes the call's fault.
                task.GetAwaiter().GetResult();
                var type = task.GetType();
                // A method declared to return plain Task can be backed at runtime by a generic
                // task over VoidTaskResult. Its Result is not a contract value, so null is
                // returned. For Task<int> the boxed int is returned.
                return type.IsGenericType && type.GetGenericArguments()[0].Name != "VoidTaskResult" ? type.GetProperty("Result").GetValue(task) : null;
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state) => throw new NotSupportedException();

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result) => throw new NotSupportedException();
        }

        private class TaskFormatterBehavior : OperationBehavior
        {
            private readonly Type _resultType;

            public TaskFormatterBehavior(Type resultType)
            {
                _resultType = resultType;
            }

            public override void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation) =>
                clientOperation.Formatter = new TaskFormatter(clientOperation.Formatter, _resultType);
        }

        /// <summary>
        /// Hands the inner formatter's reply back as a completed task.
        /// </summary>
        private class TaskFormatter : IClientMessageFormatter
        {
            private readonly IClientMessageFormatter _inner;
            private readonly Type _resultType;

            public TaskFormatter(IClientMessageFormatter inner, Type resultType)
            {
                _inner = inner;
                _resultType = resultType;
            }

            public Message SerializeRequest(MessageVersion messageVersion, object[] parameters) => _inner.SerializeRequest(messageVersion, parameters);

            public object DeserializeReply(Message message, object[] parameters)
            {
                var result = _inner.DeserializeReply(message, parameters);
                // T is known only at run time, so FromResult is made generic by reflection. For
                // example, a reply of 5 with int gives a completed Task<int> with Result 5.
                return _resultType == typeof(void)
                    ? Task.CompletedTask
                    : typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(_resultType).Invoke(null, new[] { result });
            }
        }
    }
}
