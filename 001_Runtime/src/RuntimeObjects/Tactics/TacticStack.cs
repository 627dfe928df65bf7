/*
 * Tracks the chain of tactics being run as a stack of entries, each pairing a tactic with the
 * block to return to when it finishes. PushTactic loads a tactic from the cache, refuses any
 * tactic already on the stack, and falls back to the default tactic when the loaded one is not
 * valid. PopTactic and Collapse unwind the stack but never remove its bottom entry. Every member
 * except Initialize takes one shared lock, and IsValid re-enters it from CurrentTactic and
 * PushTactic, which works because C# lock is reentrant.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Tactic;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Runtime.Cache;
using TELTATRA.BusinessCore.Helpers;


namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics
{
    internal class TacticStack
    {
        private readonly object _stackLock = new Object();
        private Stack<TacticInfo> _stack;


        public TacticStack()
        {
            Initialize();
        }


        /// <summary>
        /// Creates the stack only when none exists, so calling it again keeps any existing entries.
        /// </summary>
        public void Initialize()
        {
            if (_stack == null)
                _stack = new Stack<TacticInfo>();
        }


        public ITacticBusinessObject CurrentTactic
        {
            get
            {
                lock (_stackLock)
                {
                    return IsValid ? _stack.Peek().Tactic : null;
                }
            }
        }


        /// <summary>
        /// Peek throws InvalidOperationException on an empty stack, so this and CurrentTactic
        /// require at least one successful PushTactic first.
        /// </summary>
        public bool IsValid
        {
            get
            {
                lock (_stackLock)
                {
                    var tacticInfo = _stack.Peek();
                    return tacticInfo != null && tacticInfo.Tactic != null && tacticInfo.Tactic.IsValid;
                }
            }
        }


        /// <summary>
        /// Keeps only the first-pushed entry; on an empty stack the loop does nothing.
        /// </summary>
        public void Collapse()
        {
            lock (_stackLock)
            {
                // Restete the call stack to its original position (1 deep)
                while (_stack.Count > 1)
                {
                    _stack.Pop();
                }
            }
        }


        /// <summary>
        /// With more than one entry, this removes the top and returns its ReturnBlock. With a
        /// single entry, it returns that entry's ReturnBlock without removing it. For example, [A,
        /// B] with B on top returns B's return block and leaves [A]. An empty stack makes Peek
        /// throw.
        /// </summary>
        public ITacticBlock PopTactic()
        {
            lock (_stackLock)
            {
                return _stack.Count > 1 ? _stack.Pop().ReturnBlock : _stack.Peek().ReturnBlock;
            }
        }


        /// <summary>
        /// Returns false with no change for a tactic already on the stack. Returns true once a
        /// valid tactic, requested or default, is on top. If even the default is invalid, it
        /// removes that entry and throws ArgumentException.
        /// </summary>
        public bool PushTactic(Guid tacticId, ITacticBlock returnBlock)
        {
            lock (_stackLock)
            {
                // We must never allow a Tactic to call itself, directly or indrectly.  That is a sure fire infinite loop, which we always avoid.
                if (_stack.Any(o => o.Tactic.Id == tacticId))
                {
                    return false;
                }

                // Push the provided tactic onto the stack
                try
                {
                    _stack.Push(new TacticInfo { Tactic = TacticCache.Singleton.GetItem(tacticId), ReturnBlock = returnBlock });
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, DispatcherLogEntryDisplayIds.UserDefinedEvent);
                    // An entry with no tactic is pushed so that the IsValid check below fails and
                    // the same pop-and-fallback path runs. That entry is always popped before
                    // returning, so the Any check above never meets a null Tactic.
                    _stack.Push(new TacticInfo { ReturnBlock = returnBlock });
                }

                if (IsValid)
                {
                    return true;
                }

                // Load failed, remove the failed tactic from the stack and try to load the default as a fall back in a last ditch effort.
                _stack.Pop();
                Logger.Log(LogType.Warning, DispatcherLogEntryDisplayIds.UserDefinedEvent, string.Format("Could not load Tactic with ID [{0}].  Attempting to load Default Tactic.", tacticId));
                // The default tactic gets the same return block, so popping it resumes where the
                // requested tactic would have.
                _stack.Push(new TacticInfo { Tactic = TacticView.DefaultTactic, ReturnBlock = returnBlock });
                if (IsValid)
                {
                    return true;
                }

                // Load failed, remove the default tactic from the stack.
                _stack.Pop();
                throw new ArgumentException(string.Format(DispatcherStringResources.Error_TacticOrDefaultCouldNotBeLoaded, tacticId), "tacticId");
            }
        }

        #region Nested Type: TacticInfo

        /// <summary>
        /// Pairs a tactic with the block to resume after it. BlockInfo rebuilds ReturnBlock from an
        /// id and category through BlockBaseFactory, and TacticId reloads Tactic from the tactic
        /// cache. Both take this entry's own lock, while direct Tactic and ReturnBlock access does
        /// not.
        /// </summary>
        public class TacticInfo
        {
            private readonly BlockBaseFactory _blockBaseFactory = new BlockBaseFactory();
            private readonly object _propLock = new Object();


            public ITacticBlock ReturnBlock { get; set; }


            private KeyValuePair<Guid, string> BlockInfo
            {
                get
                {
                    lock (_propLock)
                    {
                        // A null ReturnBlock reads as an empty id paired with an empty category.
                        return ReturnBlock == null ? new KeyValuePair<Guid, string>(Guid.Empty, string.Empty) : new KeyValuePair<Guid, string>(ReturnBlock.Id, ReturnBlock.Category);
                    }
                }
                set
                {
                    lock (_propLock)
                    {
                        // An empty id or a blank category clears ReturnBlock instead of fetching,
                        // matching the pair the getter reports for null.
                        if (value.Key.Equals(Guid.Empty) || string.IsNullOrWhiteSpace(value.Value))
                        {
                            ReturnBlock = null;
                        }
                        else
                        {

                            ReturnBlock = _blockBaseFactory.FetchBlock(value.Key, value.Value);
                        }
                    }
                }
            }

            public ITacticBusinessObject Tactic { get; set; }


            public Guid TacticId
            {
                get
                {
                    lock (_propLock)
                    {
                        // An entry with no tactic reads as Guid.Empty.
                        return Tactic == null ? Guid.Empty : Tactic.Id;
                    }
                }
                set
                {
                    lock (_propLock)
                    {
                        // Replaces Tactic with whatever the cache returns for the id.
                        Tactic = TacticCache.Singleton.GetItem(value);
                    }
                }
            }
        }

        #endregion
    }
}
