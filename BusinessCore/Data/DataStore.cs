using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using TELTATRA.BusinessCore.DTOs;

namespace TELTATRA.BusinessCore.Data
{
    /// <summary>
    /// The module's configuration: one XML data file of DTOs (DataContractSerializer), its path in the appSetting <c>DataFile</c>
    /// (relative to the program's folder). Each call reads the file, so changes made by another process are seen.
    /// </summary>
    public class DataStore
    {
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(DataFile));
        private readonly object _sync = new object();
        private readonly string _fileSetting;
        private readonly string _defaultFile;

        /// <summary>
        /// A store whose file path is in the appSetting <paramref name="fileSetting"/>, else <paramref name="defaultFile"/>.
        /// </summary>
        public DataStore(string fileSetting, string defaultFile)
        {
            _fileSetting = fileSetting;
            _defaultFile = defaultFile;
        }

        /// <summary>
        /// The module's configuration, in the file of the appSetting <c>DataFile</c>.
        /// </summary>
        public static DataStore Singleton { get; } = new DataStore("DataFile", "Data.xml");

        public string FilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings[_fileSetting] ?? _defaultFile);

        public List<DtoBase> FetchAll(Type dtoType)
        {
            lock (_sync)
            {
                return Read().Where(dtoType.IsInstanceOfType).ToList();
            }
        }

        public DtoBase Fetch(Type dtoType, Guid id) => FetchAll(dtoType).FirstOrDefault(d => d.Id == id);

        /// <summary>
        /// Inserts <paramref name="dto"/>, or replaces the stored one of its type with its id.
        /// </summary>
        public void Save(DtoBase dto) => Change(data =>
        {
            var index = data.FindIndex(d => d.GetType() == dto.GetType() && d.Id == dto.Id);
            if (index < 0)
                data.Add(dto);
            else
                data[index] = dto;
        });

        public void Delete(Type dtoType, Guid id) => Change(data => data.RemoveAll(d => dtoType.IsInstanceOfType(d) && d.Id == id));

        private void Change(Action<DataFile> change)
        {
            lock (_sync)
            {
                var data = Read();
                change(data);
                var temp = FilePath + ".tmp";
                using (var stream = File.Create(temp))
                {
                    Serializer.WriteObject(stream, data);
                }
                if (File.Exists(FilePath))
                    File.Replace(temp, FilePath, null);
                else
                    File.Move(temp, FilePath);
            }
        }

        private DataFile Read()
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    if (!File.Exists(FilePath))
                        return new DataFile();
                    using (var stream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        return (DataFile)Serializer.ReadObject(stream);
                    }
                }
                catch (IOException) when (attempt < 5)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }

    /// <summary>
    /// The content of a data file.
    /// </summary>
    [CollectionDataContract(Name = "Data", Namespace = DtoBase.Namespace, ItemName = "Item")]
    [KnownType(nameof(KnownTypes))]
    public class DataFile : List<DtoBase>
    {
        private static IEnumerable<Type> KnownTypes() => DtoBase.KnownTypes();
    }
}
