/*
 * Builds a runtime block instance by reflection, turning a block's Category into a type name and
 * passing the block to that type's constructor.
 */
using System;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects
{
	internal static class BlockInstanceFactory
	{
		public static IBlockInstance CreateBlockInstance(ITacticBlock block)
		{
			if (block == null)
				return null;

			// For Category "Delay" this looks up DelayBlockInstance; a name that resolves to no
			// type yields null rather than throwing.
			var typeToCreate = Type.GetType($"TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks.{block.Category}BlockInstance");

			if (typeToCreate != null)
				return Activator.CreateInstance(typeToCreate, block) as IBlockInstance;

			return null;
		}
	}
}
