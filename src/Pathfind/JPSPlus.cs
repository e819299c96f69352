/*
 * Finds paths on a grid of walkable tiles by pruning neighbors and jumping along straight and
 * diagonal runs. PathGrid holds the tile flags, the grid size, a per-cell table of run lengths per
 * direction, and a curried jump function. prunedNeighbors picks the cells worth trying from a
 * node, given the direction the node was entered with. identifySuccesors jumps from each of those
 * cells through jumpFn and wraps every hit as a child Node linked to its parent. createPath walks
 * a reached node back through its parents, and ReverseTailToList turns that walk into a
 * start-to-end list. The small sealed classes are function objects and hand-written sequences that
 * carry the grid, node or goal into these steps.
 */
namespace Telnobex.Pathfind {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Core.CompilerServices;
  using Microsoft.FSharp.Collections;
  using static Telnobex.Common.DomainTypes;
  using Unit = Microsoft.FSharp.Core.Unit;

  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static partial class JPSPlus {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class Detail {
      /// <summary>
      /// Turns a direction a quarter turn: (x,y) becomes (-y,x), so (1,0) gives (0,1) and (0,1)
      /// gives (-1,0). This is the same "left side" vector that hasForcedNeighbors and
      /// NeighborSequence compute inline.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 0})]
      public static Telnobex.Common.DomainTypes.VecI RotateLeft(Telnobex.Common.DomainTypes.VecI a) {
        return new Telnobex.Common.DomainTypes.VecI(-a.y, a.x);
      }
      
      /// <summary>
      /// The opposite quarter turn: (x,y) becomes (y,-x), so (1,0) gives (0,-1).
      /// RotateRight(RotateLeft(v)) returns v.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 0})]
      public static Telnobex.Common.DomainTypes.VecI RotateRight(Telnobex.Common.DomainTypes.VecI a) {
        return new Telnobex.Common.DomainTypes.VecI(a.y, -a.x);
      }
      
      /// <summary>
      /// Yields positions from the given node up its parent chain and stops after the node with no
      /// parent. The end cell therefore comes first and the root comes last. No node is read until
      /// enumeration starts.
      /// </summary>
      public static System.Collections.Generic.IEnumerable<Telnobex.Common.DomainTypes.VecI> createPath(Telnobex.Pathfind.JPSPlus.Detail.Node node) {
        // a fresh cursor for each enumeration
        return SeqModule.Delay(FSharpFunc<Unit, IEnumerable<VecI>>.FromConverter(_ => new JPSPlus.Detail.PathSequence(new FSharpRef<FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node>>(FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node>.Some(node)), 0, default(VecI))));
      }
      
      /// <summary>
      /// Shared list of step vectors. NeighborSequence uses it to offer every move from a root
      /// node, and BuildJumpCache uses it to build each cell's distance table.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
      public static Microsoft.FSharp.Collections.FSharpList<Telnobex.Common.DomainTypes.VecI> directions {
        get {
          return global::StartupCode.Pathfind.JPSPlus.Directions;
        }
      }
      
      /// <summary>
      /// Unit step the node was entered with: the sign of each component of node position minus
      /// parent position. Parent (1,6) and node (5,2) give a difference of (4,-4), so the result is
      /// (1,-1). A root node gets (0,0).
      /// </summary>
      public static Telnobex.Common.DomainTypes.VecI createDirection(Telnobex.Pathfind.JPSPlus.Detail.Node node) {
        {
          FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node> parent = node.ParentNode;
          if (parent == null) {
            return new Telnobex.Common.DomainTypes.VecI(0, 0);
          }
          else {
            Telnobex.Pathfind.JPSPlus.Detail.Node p = parent.Value;
            {
              Telnobex.Common.DomainTypes.VecI d = node.Position - p.Position;
              int x = System.Math.Sign(d.x);
              int y = System.Math.Sign(d.y);
              return new Telnobex.Common.DomainTypes.VecI(x, y);
            }
          }
        }
      }
      
      /// <summary>
      /// Search node holding a cell position, an F value set once, a G value that can be rewritten,
      /// and an optional link to the node it was reached from. Equality and hashing cover all four
      /// fields. Two nodes on one cell with different costs or parents therefore differ, and
      /// comparing parents recurses through the whole chain.
      /// </summary>
      [System.SerializableAttribute()]
      [System.Diagnostics.DebuggerDisplayAttribute("{Pos} {F} {G}")]
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
      public sealed class Node : System.IEquatable<Telnobex.Pathfind.JPSPlus.Detail.Node>, System.Collections.IStructuralEquatable, System.IComparable<Telnobex.Pathfind.JPSPlus.Detail.Node>, System.IComparable, System.Collections.IStructuralComparable {
        /// <summary>
        /// Backing field for Pos. createDirection, NodeFactory and the sequences read it directly.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Telnobex.Common.DomainTypes.VecI Position;
        
        /// <summary>
        /// Set only by the constructor. NodeFactory fills it with the distance from the cell to the
        /// goal, not with G plus that distance.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal float FCost;
        
        /// <summary>
        /// NodeFactory sets this to the parent's G plus the distance between the two cells, so it
        /// accumulates along the parent chain.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public float GCost;
        
        /// <summary>
        /// None marks a root. createPath stops after it, createDirection returns (0,0) for it, and
        /// NeighborSequence offers every direction from it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node> ParentNode;
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public Telnobex.Common.DomainTypes.VecI Pos {
          get {
            return this.Position;
          }
        }
        
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public float F {
          get {
            return this.FCost;
          }
        }
        
        /// <summary>
        /// Settable, unlike Pos and F. Because G takes part in hashing and equality, changing it on
        /// a node already stored in a hashed collection leaves that entry under its old hash.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public float G {
          get {
            return this.GCost;
          }
          set {
            this.GCost = value;
          }
        }
        
        /// <summary>
        /// Settable, so a node can be relinked to another parent. createPath and createDirection
        /// read the link at the time they run.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
        public Microsoft.FSharp.Core.FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node> Parent {
          get {
            return this.ParentNode;
          }
          set {
            this.ParentNode = value;
          }
        }
        
        public Node(Telnobex.Common.DomainTypes.VecI pos, float f, float g, Microsoft.FSharp.Core.FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node> parent) {
          this.Position = pos;
          this.FCost = f;
          this.GCost = g;
          this.ParentNode = parent;
        }
        
        /// <summary>
        /// Prints the whole record with %+A formatting, which also prints the parent chain.
        /// </summary>
        public override string ToString() {
          return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Telnobex.Pathfind.JPSPlus.Detail.Node, string>>(new PrintfFormat<FSharpFunc<Telnobex.Pathfind.JPSPlus.Detail.Node, string>, Unit, string, string, Telnobex.Pathfind.JPSPlus.Detail.Node>("%+A")).Invoke(this);
        }
        
        /// <summary>
        /// Orders nodes by Position first. Only when positions tie does it fall through to
        /// Detail.compare with both nodes. A null argument sorts before any node.
        /// </summary>
        public int CompareTo(Telnobex.Pathfind.JPSPlus.Detail.Node obj) {
          if (this == null) {
            if (obj == null) {
              return 0;
            }
            else {
              return -1;
            }
          }
          else {
            Telnobex.Pathfind.JPSPlus.Detail.Node that = obj;
            if (that == null) {
              return 1;
            }
            else {
              int num = this.Position.CompareTo((object)that.Position, LanguagePrimitives.GenericComparer);
              if (num < 0) {
                return num;
              }
              else if (0 < num) {
                return num;
              }
              else {
                return global::Telnobex.Pathfind.JPSPlus.Detail.compare(this, that, null);
              }
            }
          }
        }
        
        /// <summary>
        /// Casts the argument to Node, so a non-Node argument throws InvalidCastException. A null
        /// argument passes the cast and returns 1.
        /// </summary>
        public int CompareTo(object obj) {
          return this.CompareTo((Telnobex.Pathfind.JPSPlus.Detail.Node)obj);
        }
        
        /// <summary>
        /// Same ordering as CompareTo(Node), but positions and the tie step use the supplied
        /// comparer.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
          Telnobex.Pathfind.JPSPlus.Detail.Node that = (Telnobex.Pathfind.JPSPlus.Detail.Node)obj;
          if (this == null) {
            if (((object)that) == null) {
              return 0;
            }
            else {
              return -1;
            }
          }
          else {
            if (that == null) {
              return 1;
            }
            else {
              int num = this.Position.CompareTo((object)that.Position, comp);
              if (num < 0) {
                return num;
              }
              else if (0 < num) {
                return num;
              }
              else {
                return global::Telnobex.Pathfind.JPSPlus.Detail.compare(comp, this, that, null);
              }
            }
          }
        }
        
        /// <summary>
        /// Folds ParentNode, GCost, FCost and Position, in that order, into a running hash. Each
        /// step adds the field's hash, a fixed constant and shifted copies of the previous value,
        /// so field order changes the result. Hashing ParentNode hashes the entire ancestor chain.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
          if (this == null) {
            return 0;
          }
          else {
            int hash = (int)0;
            hash = (int)-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node>>(comp, this.ParentNode) + ((hash << 6) + (hash >> 2)));
            hash = (int)-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.GCost) + ((hash << 6) + (hash >> 2)));
            hash = (int)-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.FCost) + ((hash << 6) + (hash >> 2)));
            hash = (int)-1640531527 + (this.Position.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
        }
        
        /// <summary>
        /// Delegates to the comparer-taking overload with the generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode() {
          return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        /// <summary>
        /// Costs are compared with plain ==, so here a NaN cost never matches. Equals(Node) treats
        /// two NaNs as equal instead.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
          if (this == null) {
            return obj == null;
          }
          else if (!(obj is Telnobex.Pathfind.JPSPlus.Detail.Node)) {
            return false;
          }
          else {
            return this.Position.Equals((object)((Telnobex.Pathfind.JPSPlus.Detail.Node)obj).Position, comp) && this.FCost == ((Telnobex.Pathfind.JPSPlus.Detail.Node)obj).FCost && this.GCost == ((Telnobex.Pathfind.JPSPlus.Detail.Node)obj).GCost && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node>>(comp, this.ParentNode, ((Telnobex.Pathfind.JPSPlus.Detail.Node)obj).ParentNode);
          }
        }
        
        /// <summary>
        /// FCost and GCost match when equal or when both are NaN. ParentNode is compared with the
        /// same NaN-equal rule, recursively up the chain.
        /// </summary>
        public bool Equals(Telnobex.Pathfind.JPSPlus.Detail.Node obj) {
          if (this == null) {
            return obj == null;
          }
          else if (obj == null) {
            return false;
          }
          else {
            return this.Position.Equals(obj.Position) && (this.FCost == obj.FCost || (float.IsNaN(this.FCost) && float.IsNaN(obj.FCost))) && (this.GCost == obj.GCost || (float.IsNaN(this.GCost) && float.IsNaN(obj.GCost))) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node>>(this.ParentNode, obj.ParentNode);
          }
        }
        
        /// <summary>
        /// Any argument that is not a Node, including null, gives false.
        /// </summary>
        public sealed override bool Equals(object obj) {
          if (obj is Telnobex.Pathfind.JPSPlus.Detail.Node) {
            return this.Equals((Telnobex.Pathfind.JPSPlus.Detail.Node)obj);
          }
          else {
            return false;
          }
        }
      }
      
      /// <summary>
      /// Enumerator behind createPath. cur is a ref cell holding the node still to yield. State 0
      /// means not started, 1 means a value was yielded and the cursor must step to the parent, and
      /// 2 means finished.
      /// </summary>
      [System.Serializable()]
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      internal sealed class PathSequence : GeneratedSequenceBase<VecI> {
        public FSharpRef<FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node>> cur;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int State;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public VecI current;
        
        public PathSequence(FSharpRef<FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node>> cur, int pc, VecI current) {
          this.cur = cur;
          this.State = pc;
          this.current = current;
        }
        
        /// <summary>
        /// Returns 1 with current holding the next position, or 0 at the end. For a chain C→B→A
        /// with A the root, four calls yield C, B and A, then step to None, set State 2 and return
        /// 0.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<VecI> next) {
          if (this.State == 1) {
            // The step to the parent happens at the start of the next call rather than after
            // yielding, so LastGenerated still reports the position just yielded.
            cur.contents = cur.contents.Value.ParentNode;
          }
          else if (this.State == 2) {
            current = default(VecI);
            return 0;
          }
          if (cur.contents != null) {
            State = 1;
            current = cur.contents.Value.Position;
            return 1;
          }
          else {
            State = 2;
            current = default(VecI);
            return 0;
          }
        }
        
        /// <summary>
        /// Only marks the sequence finished; CheckClose is false because nothing needs releasing.
        /// </summary>
        public override void Close() {
          this.State = 2;
        }
        
        public override bool CheckClose {
          get {
            return false;
          }
        }
        
        [DebuggerNonUserCode]
        public override VecI LastGenerated {
          get {
            return this.current;
          }
        }
        
        [DebuggerNonUserCode]
        public override IEnumerator<VecI> GetFreshEnumerator() {
          VecI from = default(VecI);
          return new JPSPlus.Detail.PathSequence(cur, 0, from);
        }
        
      }
      
    }
    
    [System.SerializableAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public partial class PathGrid {
      /// <summary>
      /// Indexed [x,y], with true marking a walkable tile. Everything except TileLookup reads it
      /// through isTraversable, which checks bounds first.
      /// </summary>
      internal bool[,] tiles;
      /// <summary>
      /// Exclusive upper bounds for x and y; both lower bounds are 0.
      /// </summary>
      internal Telnobex.Common.DomainTypes.VecI size;
      /// <summary>
      /// Per cell, a map from direction vector to the distTo result. BuildJumpCache computes the
      /// entries and JumpCacheStore writes them here.
      /// </summary>
      internal Microsoft.FSharp.Collections.FSharpMap<Telnobex.Common.DomainTypes.VecI, System.Int32>[,] jumpCache;
      /// <summary>
      /// Curried function taking the current cell, a direction and a goal, and returning an
      /// optional hit. CachedJumpInvoker and JumpInvoker both fit this type.
      /// </summary>
      internal Microsoft.FSharp.Core.FSharpFunc<Telnobex.Common.DomainTypes.VecI, Microsoft.FSharp.Core.FSharpFunc<Telnobex.Common.DomainTypes.VecI, Microsoft.FSharp.Core.FSharpFunc<Telnobex.Common.DomainTypes.VecI, Microsoft.FSharp.Core.FSharpOption<Telnobex.Common.DomainTypes.VecI>>>> jumpFn;
      
      /// <summary>
      /// A cell outside [0,size) on either axis counts as blocked, so the grid edge acts as a wall.
      /// Callers can probe off-grid cells such as (-1,0) without an index error.
      /// </summary>
      internal bool isTraversable(Telnobex.Common.DomainTypes.VecI pos) {
        if (pos.x >= 0 && pos.x < this.size.x && pos.y >= 0 && pos.y < this.size.y) {
          return this.tiles[pos.x, pos.y];
        }
        else {
          return false;
        }
      }
      
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
      internal bool hasForcedNeighbors(Telnobex.Common.DomainTypes.VecI next, Telnobex.Common.DomainTypes.VecI direction) {
        if (Telnobex.Common.VecI.isDiagonal(direction)) {
          if (this.isTraversable(next + direction)) {
            return !this.isTraversable(next - new Telnobex.Common.DomainTypes.VecI(direction.x, (int)0)) || !this.isTraversable(next - new Telnobex.Common.DomainTypes.VecI((int)0, direction.y));
          }
          else {
            return false;
          }
        }
        else if (!this.isTraversable(next + new Telnobex.Common.DomainTypes.VecI(-direction.y, direction.x)) && this.isTraversable(next + new Telnobex.Common.DomainTypes.VecI(-direction.y, direction.x) + direction)) {
          return true;
        }
        else if (this.isTraversable(next + new Telnobex.Common.DomainTypes.VecI(direction.y, -direction.x))) {
          return false;
        }
        else {
          // The right side is blocked, so the node is forced when the cell ahead of it is open,
          // e.g. (4,2) for direction (1,0) at (3,3).
          Telnobex.Common.DomainTypes.VecI a = new Telnobex.Common.DomainTypes.VecI(direction.y, -direction.x);
          return this.isTraversable(next + a + direction);
        }
      }
      
      /// <summary>
      /// Candidate cells from NeighborSequence, with off-grid and blocked ones dropped by
      /// isTraversable. The sequence is lazy and reruns for each enumeration.
      /// </summary>
      internal System.Collections.Generic.IEnumerable<Telnobex.Common.DomainTypes.VecI> prunedNeighbors(Telnobex.Pathfind.JPSPlus.Detail.Node node) {
        Telnobex.Pathfind.JPSPlus.PathGrid self = this;
        JPSPlus.TraversablePredicate traversable = new JPSPlus.TraversablePredicate { grid = self };
        return SeqModule.Filter<Telnobex.Common.DomainTypes.VecI>(traversable, new JPSPlus.NeighborSequence { grid = self, node = node, direction = default(VecI), State = 0, current = default(VecI) });
      }
      
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
      internal int distTo(Telnobex.Common.DomainTypes.VecI cur, Telnobex.Common.DomainTypes.VecI direction) {
        Telnobex.Common.DomainTypes.VecI neighbor = cur + direction;
        if (this.isTraversable(neighbor)) {
          if (this.hasForcedNeighbors(neighbor, direction)) {
            return (int)1;
          }
          else if (Telnobex.Common.VecI.isDiagonal(direction)) {
            {
              // Tries the horizontal component first, then the vertical one. Both calls pass
              // (-1,-1) as the goal, a cell isTraversable rejects.
              Telnobex.Common.DomainTypes.VecI a = new Telnobex.Common.DomainTypes.VecI(direction.x, (int)0);
              if (!(this.jump(neighbor, a, new Telnobex.Common.DomainTypes.VecI((int)-1, (int)-1)) == null)) {
                return (int)1;
              }
              else {
                Telnobex.Common.DomainTypes.VecI b = new Telnobex.Common.DomainTypes.VecI((int)0, direction.y);
                if (!(this.jump(neighbor, b, new Telnobex.Common.DomainTypes.VecI((int)-1, (int)-1)) == null)) {
                  return (int)1;
                }
                else {
                  return this.distTo(neighbor, direction) + (int)1;
                }
              }
            }
          }
          else {
            // Straight runs only stop at forced neighbors or walls, so this recursion just adds
            // one per open cell.
            return this.distTo(neighbor, direction) + (int)1;
          }
        }
        else {
          return (int)1;
        }
      }
      
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1, 1})]
      internal bool inRange2<a>(a b1, a b2, a value) {
        if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<a>(b1, b2)) {
          return LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<a>(b1, value) && LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<a>(value, b2);
        }
        else {
          return LanguagePrimitives.HashCompare.GenericGreaterOrEqualIntrinsic<a>(b1, value) && LanguagePrimitives.HashCompare.GenericGreaterOrEqualIntrinsic<a>(value, b2);
        }
      }
      
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1, 1})]
      internal System.Collections.Generic.IEnumerable<Telnobex.Pathfind.JPSPlus.Detail.Node> identifySuccesors(Microsoft.FSharp.Core.FSharpFunc<Telnobex.Common.DomainTypes.VecI, Microsoft.FSharp.Core.FSharpFunc<Telnobex.Common.DomainTypes.VecI, Microsoft.FSharp.Core.FSharpFunc<Telnobex.Common.DomainTypes.VecI, Microsoft.FSharp.Core.FSharpOption<Telnobex.Common.DomainTypes.VecI>>>> jumpFn, Telnobex.Pathfind.JPSPlus.Detail.Node parent, Telnobex.Common.DomainTypes.VecI goal) {
        Telnobex.Pathfind.JPSPlus.PathGrid self = this;
        return SeqModule.Map<Telnobex.Common.DomainTypes.VecI, Telnobex.Pathfind.JPSPlus.Detail.Node>(new JPSPlus.NodeFactory(parent, goal), SeqModule.Choose<Telnobex.Common.DomainTypes.VecI, Telnobex.Common.DomainTypes.VecI>(new JPSPlus.JumpSuccessorFn(jumpFn, parent, goal), self.prunedNeighbors(parent)));
      }
      
    }

    /// <summary>
    /// Returns an empty map whatever position it is given.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class EmptyCacheFactory : FSharpFunc<VecI, FSharpMap<VecI, int>> {
      [DebuggerNonUserCode]
      internal EmptyCacheFactory() {
      }
      
      public override FSharpMap<VecI, int> Invoke(VecI _pos) {
        return new FSharpMap<VecI, int>(FSharpList<Tuple<VecI, int>>.Empty);
      }
      
    }
    
    [global::System.Serializable()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class TileLookup {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public JPSPlus.PathGrid grid;
      
      internal bool Invoke(Tuple<int,int,FSharpMap<VecI,int>> tupledArg) {
        return grid.tiles[tupledArg.Item1, tupledArg.Item2];
      }
      
    }
    
    [global::System.Serializable()]
    internal sealed class DirectionDistance : FSharpFunc<VecI, Tuple<VecI, int>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public JPSPlus.PathGrid grid;
      public int x;
      public int y;
      
      public override Tuple<VecI, int> Invoke(VecI direction) {
        return new Tuple<VecI, int>(direction, grid.distTo(new VecI(x, y), direction));
      }
      
    }
    
    [global::System.Serializable()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class BuildJumpCache {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public JPSPlus.PathGrid grid;
      
      internal Tuple<VecI, FSharpMap<VecI, int>> Invoke(Tuple<int,int,FSharpMap<VecI,int>> tupledArg) {
        int x = tupledArg.Item1;
        int y = tupledArg.Item2;
        FSharpMap<VecI, int> dists = new FSharpMap<VecI, int>(SeqModule.Map<VecI, Tuple<VecI, int>>(new JPSPlus.DirectionDistance { grid = grid, x = x, y = y }, Telnobex.Pathfind.JPSPlus.Detail.directions));
        VecI pos = new VecI(x, y);
        return new Tuple<VecI, FSharpMap<VecI, int>>(pos, dists);
      }
      
    }
    
    [global::System.Serializable()]
    internal sealed class JumpCacheStore : FSharpFunc<Tuple<VecI, FSharpMap<VecI, int>>, Unit> {
      public FSharpMap<VecI, int>[,] jumpCache;
      
      [DebuggerNonUserCode]
      internal JumpCacheStore(FSharpMap<VecI, int>[,] jumpCache) {
        this.jumpCache = jumpCache;
      }
      
      public override Unit Invoke(Tuple<VecI, FSharpMap<VecI, int>> tupledArg) {
        VecI pos = tupledArg.Item1;
        jumpCache[pos.x, pos.y] = tupledArg.Item2;
        return null;
      }
      
    }
    
    [global::System.Serializable()]
    internal sealed class NewEmptyCache : OptimizedClosures.FSharpFunc<int, int, FSharpMap<VecI, int>> {
      [DebuggerNonUserCode]
      internal NewEmptyCache() {
      }
      
      public override FSharpMap<VecI, int> Invoke(int x, int y) {
        return new FSharpMap<VecI, int>(FSharpList<Tuple<VecI, int>>.Empty);
      }
      
    }
    
    [global::System.Serializable()]
    internal sealed class CachedJumpInvoker : OptimizedClosures.FSharpFunc<VecI, VecI, VecI, FSharpOption<VecI>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public JPSPlus.PathGrid grid;
      
      public override FSharpOption<VecI> Invoke(VecI cur, VecI direction, VecI goal) {
        return grid.cachedJump(cur, direction, goal);
      }
      
    }
    
    [global::System.Serializable()]
    internal sealed class JumpInvoker : OptimizedClosures.FSharpFunc<VecI, VecI, VecI, FSharpOption<VecI>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public JPSPlus.PathGrid grid;
      
      public override FSharpOption<VecI> Invoke(VecI cur, VecI direction, VecI goal) {
        return grid.jump(cur, direction, goal);
      }
      
    }
    
    [global::System.Serializable()]
    internal sealed class ReverseTailToList : FSharpFunc<IEnumerable<VecI>, FSharpList<VecI>> {
      [DebuggerNonUserCode]
      internal ReverseTailToList() {
      }
      
      public override FSharpList<VecI> Invoke(IEnumerable<VecI> x) {
        return SeqModule.ToList<VecI>(SeqModule.Tail<VecI>(SeqModule.Reverse<VecI>(x)));
      }
      
    }
    
    [global::System.Serializable()]
    internal sealed class TraversablePredicate : FSharpFunc<VecI, bool> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public JPSPlus.PathGrid grid;
      
      public override bool Invoke(VecI pos) {
        return grid.isTraversable(pos);
      }
      
    }
    
    [global::System.Serializable()]
    internal sealed class OffsetAdder : FSharpFunc<VecI, VecI> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public VecI x;
      
      [DebuggerNonUserCode]
      internal OffsetAdder(VecI x) {
        this.x = x;
      }
      
      public override VecI Invoke(VecI y) {
        return x + y;
      }
      
    }
    
    [global::System.Serializable()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class NeighborSequence : GeneratedSequenceBase<VecI> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public JPSPlus.PathGrid grid;
      public Telnobex.Pathfind.JPSPlus.Detail.Node node;
      public VecI direction;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int State;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public VecI current;
      
      /// <summary>
      /// Return code 1 puts one cell in current, 2 splices the sequence in next, and 0 ends
      /// enumeration.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<VecI> next) {
        switch (this.State) {
          case 0:
            // A root has no entry direction, so every direction offset by its position is handed
            // over as one spliced sequence.
            if (node.ParentNode == null) {
              State = 1;
              VecI from = node.Position;
              next = SeqModule.Map<VecI, VecI>(new JPSPlus.OffsetAdder(from), JPSPlus.Detail.directions);
              return 2;
            }
            direction = JPSPlus.Detail.createDirection(node);
            // Diagonal entry at (4,4) with (1,1) first yields (5,4), then (4,5) from state 2, then
            // (5,5) from state 3.
            if (Telnobex.Common.VecI.isDiagonal(direction)) {
              State = 2;
              current = node.Position + new VecI(direction.x, (int)0);
              return 1;
            }
            // Straight entry yields only the cell ahead first. At (4,4) with (1,0) that is (5,4).
            State = 7;
            current = node.Position + direction;
            return 1;
          
          // Reached after the root's spliced sequence is exhausted.
          case 1:
            State = 10;
            current = default(VecI);
            return 0;
          
          case 2:
            State = 3;
            current = node.Position + new VecI((int)0, direction.y);
            return 1;
          
          case 3:
            State = 4;
            current = node.Position + direction;
            return 1;
          
          // If the cell behind along x is blocked, e.g. (3,4) for (4,4) and (1,1), the move
          // (-dx,dy) to (3,5) is yielded.
          case 4:
            if (!grid.isTraversable(node.Position - new VecI(direction.x, (int)0))) {
              State = 5;
              current = node.Position + new VecI(-direction.x, direction.y);
              return 1;
            }
            return this.NextDiagonalForced();
          
          case 5:
            return this.NextDiagonalForced();
          
          case 6:
            return this.Finish();
          
          // If the left side (-dy,dx) is blocked, e.g. (4,5) for (4,4) and (1,0), the cell ahead
          // of it, (5,5), is yielded.
          case 7:
            if (!grid.isTraversable(node.Position + new VecI(-direction.y, direction.x))) {
              State = 8;
              current = node.Position + new VecI(-direction.y, direction.x) + direction;
              return 1;
            }
            return this.NextStraightForced();
          
          case 8:
            return this.NextStraightForced();
          
          case 9:
            return this.Finish();
          
          // State 10 or any other value: the sequence stays finished.
          default:
            current = default(VecI);
            return 0;
        }
      }
      
      /// <summary>
      /// If the cell behind along y is blocked, e.g. (4,3) for (4,4) and (1,1), the move (dx,-dy)
      /// to (5,3) is yielded.
      /// </summary>
      private int NextDiagonalForced() {
        if (!grid.isTraversable(node.Position - new VecI((int)0, direction.y))) {
          State = 6;
          current = node.Position + new VecI(direction.x, -direction.y);
          return 1;
        }
        return this.Finish();
      }
      
      /// <summary>
      /// If the right side (dy,-dx) is blocked, e.g. (4,3) for (4,4) and (1,0), the cell ahead of
      /// it, (5,3), is yielded.
      /// </summary>
      private int NextStraightForced() {
        if (!grid.isTraversable(node.Position + new VecI(direction.y, -direction.x))) {
          State = 9;
          current = node.Position + new VecI(direction.y, -direction.x) + direction;
          return 1;
        }
        return this.Finish();
      }
      
      /// <summary>
      /// Clears the cached direction and current and enters the end state.
      /// </summary>
      private int Finish() {
        direction = default(VecI);
        State = 10;
        current = default(VecI);
        return 0;
      }
      
      public override void Close() {
        this.State = 10;
      }
      
      public override bool CheckClose {
        get {
          return false;
        }
      }
      
      [DebuggerNonUserCode]
      public override VecI LastGenerated {
        get {
          return this.current;
        }
      }
      
      [DebuggerNonUserCode]
      public override IEnumerator<VecI> GetFreshEnumerator() {
        JPSPlus.PathGrid self = grid;
        Telnobex.Pathfind.JPSPlus.Detail.Node start = node;
        return new NeighborSequence { grid = self, node = start, direction = default(VecI), State = 0, current = default(VecI) };
      }
      
    }

    [global::System.Serializable()]
    internal sealed class NodeFactory : FSharpFunc<VecI, Telnobex.Pathfind.JPSPlus.Detail.Node> {
      public Telnobex.Pathfind.JPSPlus.Detail.Node parent;
      public VecI goal;
      
      [DebuggerNonUserCode]
      internal NodeFactory(Telnobex.Pathfind.JPSPlus.Detail.Node parent, VecI goal) {
        this.parent = parent;
        this.goal = goal;
      }
      
      public override Telnobex.Pathfind.JPSPlus.Detail.Node Invoke(VecI pos) {
        float g = parent.GCost + Telnobex.Common.VecI.distance(pos, parent.Position);
        return new Telnobex.Pathfind.JPSPlus.Detail.Node(pos, Telnobex.Common.VecI.distance(pos, goal), g, FSharpOption<Telnobex.Pathfind.JPSPlus.Detail.Node>.Some(parent));
      }
      
    }

    [global::System.Serializable()]
    internal sealed class JumpSuccessorFn : FSharpFunc<VecI, FSharpOption<VecI>> {
      public FSharpFunc<VecI, FSharpFunc<VecI, FSharpFunc<VecI, FSharpOption<VecI>>>> jumpFn;
      public Telnobex.Pathfind.JPSPlus.Detail.Node parent;
      public VecI goal;
      
      [DebuggerNonUserCode]
      internal JumpSuccessorFn(FSharpFunc<VecI, FSharpFunc<VecI, FSharpFunc<VecI, FSharpOption<VecI>>>> jumpFn, Telnobex.Pathfind.JPSPlus.Detail.Node parent, VecI goal) {
        this.jumpFn = jumpFn;
        this.parent = parent;
        this.goal = goal;
      }
      
      public override FSharpOption<VecI> Invoke(VecI neighbor) {
        return FSharpFunc<VecI, VecI>.InvokeFast<VecI, FSharpOption<VecI>>(jumpFn, parent.Position, neighbor - parent.Position, goal);
      }
      
    }
  }
  
}
