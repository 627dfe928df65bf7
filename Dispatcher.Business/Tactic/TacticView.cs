using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.Dispatcher.Business.Interfaces;

namespace TELTATRA.Dispatcher.Business.Tactic
{
    /// <summary>
    /// A flowchart tactic: its blocks and the links between their ports.
    /// </summary>
    public interface ITacticBusinessObject : IWin911BusinessObject
    {
        string Name { get; }

        IEnumerable<IGeneralBlockEdit> Blocks { get; }

        IEnumerable<IBlockToBlockEdit> Links { get; }
    }

    /// <summary>
    /// A flowchart tactic read from the Dispatcher's data file, with its blocks (stored beside it, each with its tactic's id).
    /// </summary>
    [Serializable]
    public class TacticView : Win911ReadOnlyBase<TacticView>, ITacticBusinessObject
    {
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);

        public static readonly PropertyInfo<BlockToBlockEditCollection> LinksProperty = RegisterProperty<BlockToBlockEditCollection>(c => c.Links);

        public static readonly PropertyInfo<List<GeneralBlockEdit>> BlocksProperty = RegisterProperty<List<GeneralBlockEdit>>(c => c.Blocks);

        /// <summary>
        /// The tactic that serves when a policy's tactic can not be loaded: the stored tactic whose id is <see cref="Guid.Empty"/>.
        /// </summary>
        public static ITacticBusinessObject DefaultTactic => FetchAsync(Guid.Empty).RunSync().Result;

        public string Name => GetProperty(NameProperty);

        public BlockToBlockEditCollection Links => GetProperty(LinksProperty);

        public List<GeneralBlockEdit> Blocks => GetProperty(BlocksProperty);

        IEnumerable<IGeneralBlockEdit> ITacticBusinessObject.Blocks => Blocks ?? new List<GeneralBlockEdit>();

        IEnumerable<IBlockToBlockEdit> ITacticBusinessObject.Links => (IEnumerable<IBlockToBlockEdit>)Links ?? new BlockToBlockEdit[0];

        protected override async Task LoadSkippedProperties(Dictionary<string, object> skipped)
        {
            var blocks = new List<GeneralBlockEdit>();
            foreach (var dto in DataStore.Singleton.FetchAll(typeof(BlockDto)).Cast<BlockDto>().Where(b => b.TacticId == Id))
            {
                var category = dto.GetType().Name.Substring(0, dto.GetType().Name.Length - "BlockDto".Length);
                var type = typeof(Blocks.BlockEditBase<>).Assembly.GetType($"{typeof(Blocks.BlockEditBase<>).Namespace}.{category}BlockEdit");
                var block = (ITacticBlock)await DtoMapper.Convert(dto, type);
                blocks.Add(new GeneralBlockEdit { BlockId = dto.Id, BlockCategory = category, Block = block });
            }
            LoadProperty(BlocksProperty, blocks);
            skipped?.Remove(BlocksProperty.Name);
            await base.LoadSkippedProperties(skipped);
        }
    }

    /// <summary>
    /// The flowchart tactics of the Dispatcher.
    /// </summary>
    [Serializable]
    public class TacticViewCollection : Win911ReadOnlyListBase<TacticViewCollection, TacticView>
    {
    }

    /// <summary>
    /// A block as its tactic holds it; an empty one (no block) ends the path.
    /// </summary>
    public class GeneralBlockEdit : IGeneralBlockEdit
    {
        public Guid BlockId { get; set; }

        public string BlockCategory { get; set; }

        public ITacticBlock Block { get; set; }
    }

    /// <summary>
    /// A link from a block's port to the next block.
    /// </summary>
    [Serializable]
    public class BlockToBlockEdit : Win911ReadOnlyBase<BlockToBlockEdit>, IBlockToBlockEdit
    {
        public static readonly PropertyInfo<Guid> FromIdProperty = RegisterProperty<Guid>(c => c.FromId);
        public static readonly PropertyInfo<string> FromCategoryProperty = RegisterProperty<string>(c => c.FromCategory);
        public static readonly PropertyInfo<string> FromPortProperty = RegisterProperty<string>(c => c.FromPort);
        public static readonly PropertyInfo<Guid> ToIdProperty = RegisterProperty<Guid>(c => c.ToId);
        public static readonly PropertyInfo<string> ToCategoryProperty = RegisterProperty<string>(c => c.ToCategory);

        public Guid FromId => GetProperty(FromIdProperty);

        public string FromCategory => GetProperty(FromCategoryProperty);

        public string FromPort => GetProperty(FromPortProperty);

        public Guid ToId => GetProperty(ToIdProperty);

        public string ToCategory => GetProperty(ToCategoryProperty);
    }

    /// <summary>
    /// The links of a tactic.
    /// </summary>
    [Serializable]
    public class BlockToBlockEditCollection : Win911ReadOnlyListBase<BlockToBlockEditCollection, BlockToBlockEdit>
    {
    }
}
