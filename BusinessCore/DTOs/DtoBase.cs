using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace TELTATRA.BusinessCore.DTOs
{
    /// <summary>
    /// Base of the data transfer objects: what the data file holds and the services send. Business objects load from them by property name.
    /// </summary>
    [DataContract(Namespace = Namespace)]
    [KnownType(nameof(KnownTypes))]
    public abstract class DtoBase
    {
        public const string Namespace = "TELTATRA.BusinessCore.DTOs";

        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Every DTO type.
        /// </summary>
        public static IEnumerable<Type> KnownTypes() =>
            typeof(DtoBase).Assembly.GetTypes().Where(t => typeof(DtoBase).IsAssignableFrom(t) && !t.IsAbstract);
    }
}
