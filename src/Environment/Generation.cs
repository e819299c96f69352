/*
 * Grows a chunk map outward from a choke point at (0, 0) by random placement, then closes whatever
 * is still open. generate runs 21 rounds of Step. Each round picks a random open position, keeps
 * only the chunks ChunkMap.canInsert accepts there, and places one at random. The result is kept
 * only if the map still has open positions; otherwise Step retries elsewhere or leaves the map
 * unchanged. The grown map then goes to Common.refine with the NoOpenPositions test and
 * FoldOpenPositions, which fills open positions with the fitting chunk having the fewest
 * connections.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Telnobex.Common.DomainTypes;
using Telnobex.Extensions;

namespace Telnobex.Environment {
	using Unit = Microsoft.FSharp.Core.Unit;
	
	
	public static class Generation {
		
		/// <summary>
		/// Makes one placement attempt and always returns a new immutable map. Bind yields None
		/// when there is no open position, when no chunk fits the picked position, or when placing
		/// the chunk would leave no open positions. DefaultWith then runs StepClosure, so Step
		/// recurses only while some open position could still take a chunk; otherwise it returns
		/// map as it was.
		/// </summary>
		[CompilationArgumentCounts(new int[] {1, 1, 1})]
		public static FSharpMap<VecI, DomainTypes.Chunk> Step(IRandom random, FSharpList<DomainTypes.Chunk> chunkSet, FSharpMap<VecI, DomainTypes.Chunk> map) {
			// Built up front but invoked only by DefaultWith, when the bind below gives None.
			StepClosure fallback = new Generation.StepClosure(random, chunkSet, map);
			// A random open position, or None when openPositions yields nothing.
			FSharpOption<VecI> openPosition = List.tryPickRandom<VecI>(random, SeqModule.ToList<VecI>(ChunkMap.openPositions(map)));
			FSharpFunc<VecI, FSharpOption<FSharpMap<VecI, DomainTypes.Chunk>>> pickChunk = new Generation.PickChunkAt(random, chunkSet, map);
			return OptionModule.DefaultWith<FSharpMap<VecI, DomainTypes.Chunk>>(fallback, OptionModule.Bind<VecI, FSharpMap<VecI, DomainTypes.Chunk>>(pickChunk, openPosition));
		}

		
		/// <summary>
		/// Starts from a one-entry map holding chunkSet.chokePoint at (0, 0). StepRound ignores its
		/// round number, so the range below only sets how many Step calls the fold makes.
		/// </summary>
		[CompilationArgumentCounts(new int[] {1, 1})]
		public static FSharpMap<VecI, DomainTypes.Chunk> generate(DomainTypes.ChunkSet chunkSet, IRandom random) {

			NoOpenPositions isComplete = new NoOpenPositions();
			FoldOpenPositions fillOpenPositions = new Generation.FoldOpenPositions(chunkSet);
			// Runs from 0 to 20 inclusive with step 1, giving 21 values and so 21 rounds.
			IEnumerable<int> rounds = Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, 20));
			
			// The map after 21 rounds is passed on together with isComplete and fillOpenPositions;
			// Step itself only ever sees chunkSet.chunkList.
			return global::Common.refine<FSharpMap<VecI, DomainTypes.Chunk>>(isComplete, fillOpenPositions, SeqModule.Fold<int, FSharpMap<VecI, DomainTypes.Chunk>>(new Generation.StepRound(chunkSet, random), new FSharpMap<VecI, DomainTypes.Chunk>(FSharpList<Tuple<VecI, DomainTypes.Chunk>>.Cons(new Tuple<VecI, DomainTypes.Chunk>(new VecI(0, 0), chunkSet.chokePoint), FSharpList<Tuple<VecI, DomainTypes.Chunk>>.Empty)), rounds));
		}

		/// <summary>
		/// Fallback for Step, capturing the same random, chunk list and map as the failed attempt.
		/// </summary>
		[Serializable]
		internal sealed class StepClosure : FSharpFunc<Unit, FSharpMap<VecI, DomainTypes.Chunk>> {
			public IRandom random;

			public FSharpList<DomainTypes.Chunk> chunkSet;

			public FSharpMap<VecI, DomainTypes.Chunk> map;

			[DebuggerNonUserCode]
			internal StepClosure(IRandom random, FSharpList<DomainTypes.Chunk> chunkSet, FSharpMap<VecI, DomainTypes.Chunk> map) {
				this.random = random;
				this.chunkSet = chunkSet;
				this.map = map;
			}

			
			public override FSharpMap<VecI, DomainTypes.Chunk> Invoke(Unit unit) {
				// Probes every open position with a fresh PickChunkAt; an F# None is null, so !=
				// null means some chunk fits there and still leaves an opening. Only then does it
				// recurse into Step with a new random pick. The probe's own random choices are
				// discarded, so the recursive Step may land on a different position.
				return SeqModule.Exists<VecI>(FuncConvert.FromFunc<VecI, bool>(pos => new PickChunkAt(random, chunkSet, map).Invoke(pos) != null), ChunkMap.openPositions(map)) ? Generation.Step(random, chunkSet, map) : map;
			}
		}

		/// <summary>
		/// Predicate bound to one map and position, used by PickChunkAt to filter the chunk list
		/// through ChunkMap.canInsert.
		/// </summary>
		[Serializable]
		internal sealed class ChunkFitsAt : FSharpFunc<DomainTypes.Chunk, bool> {
			public FSharpMap<VecI, DomainTypes.Chunk> map;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VecI position;

			[DebuggerNonUserCode]
			internal ChunkFitsAt(FSharpMap<VecI, DomainTypes.Chunk> map, VecI position) {
				this.map = map;
				this.position = position;
			}

			
			public override bool Invoke(DomainTypes.Chunk chunk) {
				return ChunkMap.canInsert(chunk, position, map);
			}
		}

		[Serializable]
		internal sealed class HasOpenPositions : FSharpFunc<FSharpMap<VecI, DomainTypes.Chunk>, bool> {
			[DebuggerNonUserCode]
			internal HasOpenPositions() {
			}

			
			public override bool Invoke(FSharpMap<VecI, DomainTypes.Chunk> x) {
				// Walks the whole openPositions sequence to count it; true for any count of 1 or
				// more.
				return 0 < SeqModule.Length<VecI>(ChunkMap.openPositions(x));
			}
		}

		[Serializable]
		internal sealed class HasChunks : FSharpFunc<FSharpMap<VecI, DomainTypes.Chunk>, bool> {
			[DebuggerNonUserCode]
			internal HasChunks() {
			}

			
			public override bool Invoke(FSharpMap<VecI, DomainTypes.Chunk> x) {
				// True whenever the map has at least one entry, which always holds right after
				// map.Add in AddAndFilter.
				return !SeqModule.IsEmpty<KeyValuePair<VecI, DomainTypes.Chunk>>(x);
			}
		}

		[Serializable]
		internal sealed class AddAndFilter : FSharpFunc<DomainTypes.Chunk, FSharpOption<FSharpMap<VecI, DomainTypes.Chunk>>> {
			public FSharpMap<VecI, DomainTypes.Chunk> map;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VecI position;

			[DebuggerNonUserCode]
			internal AddAndFilter(FSharpMap<VecI, DomainTypes.Chunk> map, VecI position) {
				this.map = map;
				this.position = position;
			}

			
			/// <summary>
			/// Adds chunk at position, replacing any entry with that key. It keeps the new map only
			/// if it is non-empty and still has an open position. A placement that seals the last
			/// opening gives None, which sends Step to its fallback.
			/// </summary>
			public override FSharpOption<FSharpMap<VecI, DomainTypes.Chunk>> Invoke(DomainTypes.Chunk chunk) {
				HasOpenPositions hasOpenPositions = new HasOpenPositions();
				FSharpMap<VecI, DomainTypes.Chunk> extended = map.Add(position, chunk);
				return OptionModule.Filter<FSharpMap<VecI, DomainTypes.Chunk>>(hasOpenPositions, OptionModule.Filter<FSharpMap<VecI, DomainTypes.Chunk>>(new Generation.HasChunks(), FSharpOption<FSharpMap<VecI, DomainTypes.Chunk>>.Some(extended)));
			}
		}

		[Serializable]
		internal sealed class PickChunkAt : FSharpFunc<VecI, FSharpOption<FSharpMap<VecI, DomainTypes.Chunk>>> {
			public IRandom random;

			public FSharpList<DomainTypes.Chunk> chunkSet;

			public FSharpMap<VecI, DomainTypes.Chunk> map;

			[DebuggerNonUserCode]
			internal PickChunkAt(IRandom random, FSharpList<DomainTypes.Chunk> chunkSet, FSharpMap<VecI, DomainTypes.Chunk> map) {
				this.random = random;
				this.chunkSet = chunkSet;
				this.map = map;
			}

			
			public override FSharpOption<FSharpMap<VecI, DomainTypes.Chunk>> Invoke(VecI position) {
				ChunkFitsAt fits = new ChunkFitsAt(map, position);
				// Filters chunkSet to chunks that fit at position, then picks one at random; an
				// empty filtered list gives None, so Bind skips AddAndFilter.
				FSharpOption<DomainTypes.Chunk> picked = List.tryPickRandom<DomainTypes.Chunk>(random, SeqModule.ToList<DomainTypes.Chunk>(SeqModule.Filter<DomainTypes.Chunk>(fits, chunkSet)));
				AddAndFilter addAndFilter = new AddAndFilter(map, position);
				return OptionModule.Bind<DomainTypes.Chunk, FSharpMap<VecI, DomainTypes.Chunk>>(addAndFilter, picked);
			}
		}

		[Serializable]
		internal sealed class NoOpenPositions : FSharpFunc<FSharpMap<VecI, DomainTypes.Chunk>, bool> {
			[DebuggerNonUserCode]
			internal NoOpenPositions() {
			}

			
			public override bool Invoke(FSharpMap<VecI, DomainTypes.Chunk> map) {
				// Completion test passed to refine: true once openPositions yields nothing.
				return SeqModule.IsEmpty<VecI>(ChunkMap.openPositions(map));
			}
		}

		/// <summary>
		/// Same canInsert test as ChunkFitsAt, used by ChunkSetInserter when closing positions.
		/// </summary>
		[Serializable]
		internal sealed class CanInsertChunk : FSharpFunc<DomainTypes.Chunk, bool> {
			public FSharpMap<VecI, DomainTypes.Chunk> map;

			public VecI pos;

			[DebuggerNonUserCode]
			internal CanInsertChunk(FSharpMap<VecI, DomainTypes.Chunk> map, VecI pos) {
				this.map = map;
				this.pos = pos;
			}

			
			public override bool Invoke(DomainTypes.Chunk chunk) {
				return ChunkMap.canInsert(chunk, pos, map);
			}
		}

		[Serializable]
		internal sealed class ChunkSetInserter : OptimizedClosures.FSharpFunc<FSharpMap<VecI, DomainTypes.Chunk>, VecI, FSharpMap<VecI, DomainTypes.Chunk>> {
			public DomainTypes.ChunkSet chunkSet;

			[DebuggerNonUserCode]
			internal ChunkSetInserter(DomainTypes.ChunkSet chunkSet) {
				this.chunkSet = chunkSet;
			}

			/// closes an open position with the fitting chunk that opens the fewest sides
			public override FSharpMap<VecI, DomainTypes.Chunk> Invoke(FSharpMap<VecI, DomainTypes.Chunk> map, VecI pos) {
				// Positions already filled are left as they are, so a position listed twice is
				// filled once. Otherwise the candidates are the chunks canInsert accepts, ranked
				// by OpenSideCount. Seq.minBy throws if none fits, and ties go to the earliest
				// chunk in chunkList.
				return map.ContainsKey(pos) ? map : map.Add(pos, SeqModule.MinBy<DomainTypes.Chunk, int>(new OpenSideCount(), SeqModule.Filter<DomainTypes.Chunk>(new CanInsertChunk(map, pos), chunkSet.chunkList)));
			}
		}

		[Serializable]
		internal sealed class OpenSideCount : FSharpFunc<DomainTypes.Chunk, int> {
			public override int Invoke(DomainTypes.Chunk chunk) {
				// Each true flag in the four-item connections tuple counts one, e.g. (true, false,
				// true, true) gives 3, so results range from 0 to 4.
				return (chunk.connections.Item1 ? 1 : 0) + (chunk.connections.Item2 ? 1 : 0) + (chunk.connections.Item3 ? 1 : 0) + (chunk.connections.Item4 ? 1 : 0);
			}
		}

		[Serializable]
		internal sealed class FoldOpenPositions : FSharpFunc<FSharpMap<VecI, DomainTypes.Chunk>, FSharpMap<VecI, DomainTypes.Chunk>> {
			public DomainTypes.ChunkSet chunkSet;

			[DebuggerNonUserCode]
			internal FoldOpenPositions(DomainTypes.ChunkSet chunkSet) {
				this.chunkSet = chunkSet;
			}

			
			public override FSharpMap<VecI, DomainTypes.Chunk> Invoke(FSharpMap<VecI, DomainTypes.Chunk> map) {
				// openPositions is taken from the map passed in, and each position is folded into
				// the map returned by the previous insert, so later choices see chunks placed
				// earlier in the same pass.
				return SeqModule.Fold<VecI, FSharpMap<VecI, DomainTypes.Chunk>>(new ChunkSetInserter(chunkSet), map, ChunkMap.openPositions(map));
			}
		}

		[Serializable]
		internal sealed class StepRound : OptimizedClosures.FSharpFunc<FSharpMap<VecI, DomainTypes.Chunk>, int, FSharpMap<VecI, DomainTypes.Chunk>> {
			public DomainTypes.ChunkSet chunkSet;

			public IRandom random;

			[DebuggerNonUserCode]
			internal StepRound(DomainTypes.ChunkSet chunkSet, IRandom random) {
				this.chunkSet = chunkSet;
				this.random = random;
			}

			
			/// <summary>
			/// Ignores round and performs one Step with the full chunk list.
			/// </summary>
			public override FSharpMap<VecI, DomainTypes.Chunk> Invoke(FSharpMap<VecI, DomainTypes.Chunk> map, int round) {
				return Generation.Step(random, chunkSet.chunkList, map);
			}
		}
	}
}
