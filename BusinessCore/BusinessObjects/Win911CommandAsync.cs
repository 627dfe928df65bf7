using System;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.BusinessObjects
{
    /// <summary>
    /// A command object: initialized by its caller, executed here, returned in a <see cref="GenericResult{T}"/> that carries an exception's message instead of throwing it.
    /// </summary>
    [Serializable]
    public abstract class Win911CommandAsync<T> : CommandBase<T>
        where T : Win911CommandAsync<T>
    {
        protected static async Task<GenericResult<T>> ExecuteAsync(Action<T> initialize)
        {
            try
            {
                var command = (T)Activator.CreateInstance(typeof(T), true);
                initialize(command);
                await command.PerformExecuteAsync();
                return new GenericResult<T>(command);
            }
            catch (Exception ex)
            {
                ex.LogException();
                return new GenericResult<T>(false, ex.Message);
            }
        }

        protected abstract Task PerformExecuteAsync();
    }
}
