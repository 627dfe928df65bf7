using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Dispatcher.Business.ValueObjects;

namespace TELTATRA.Dispatcher.Business.GeneralConnection
{
    /// <summary>
    /// A connection of any notifier module, as the Dispatcher notifies it.
    /// </summary>
    public interface IGeneralConnection
    {
        Guid Id { get; }
        string Type { get; }
        string Name { get; }
        string ConnectionString { get; }
        ObjectReference AssociatedSchedule { get; }
        IEnumerable<ObjectReference> RoleCollection { get; }
        bool IsValid { get; }
        bool IsEmpty { get; }
    }

    /// <summary>
    /// A connection read from the Dispatcher's data file (the connections of every notifier module).
    /// </summary>
    [Serializable]
    public class GeneralConnectionView : Win911ReadOnlyBase<GeneralConnectionView>, IGeneralConnection
    {
        public static readonly PropertyInfo<string> TypeProperty = RegisterProperty<string>(c => c.Type);
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);
        public static readonly PropertyInfo<string> ConnectionStringProperty = RegisterProperty<string>(c => c.ConnectionString);
        public static readonly PropertyInfo<Guid> ScheduleProperty = RegisterProperty<Guid>(c => c.Schedule);
        public static readonly PropertyInfo<List<Guid>> RolesProperty = RegisterProperty<List<Guid>>(c => c.Roles);

        public string Type => GetProperty(TypeProperty);

        public string Name => GetProperty(NameProperty);

        public string ConnectionString => GetProperty(ConnectionStringProperty);

        /// <summary>
        /// The id of the connection's schedule.
        /// </summary>
        public Guid Schedule => GetProperty(ScheduleProperty);

        /// <summary>
        /// The ids of the connection's roles.
        /// </summary>
        public List<Guid> Roles => GetProperty(RolesProperty);

        public ObjectReference AssociatedSchedule => new ObjectReference(Schedule);

        public IEnumerable<ObjectReference> RoleCollection => (Roles ?? new List<Guid>()).Select(id => new ObjectReference(id));

        /// <summary>
        /// Fetches the connection with <paramref name="connectionId"/> of the notifier module <paramref name="connectionType"/>.
        /// </summary>
        public static Task<GenericResult<GeneralConnectionView>> FetchByIdAndType(Guid connectionId, string connectionType) =>
            FetchAsync(new SearchCriteria<GeneralConnectionView>(new SearchCriterion(IdProperty, connectionId), new SearchCriterion(TypeProperty, connectionType)));
    }

    /// <summary>
    /// The connections of every notifier module.
    /// </summary>
    [Serializable]
    public class GeneralConnectionViewCollection : Win911ReadOnlyListBase<GeneralConnectionViewCollection, GeneralConnectionView>
    {
    }
}
