/*
 * Defines the closed set of top-level actions, each instance tagged with an integer from 0 to 16
 * that picks its case. Cases without data are single shared instances, exposed as static
 * properties. Cases that carry data are nested subclasses, built only through the New* factory
 * methods, and each passes its own case number up to the base constructor. Consumers test an Is*
 * property or switch on Tag, then cast to the matching subclass to read Item. Confirm nests
 * another action, and SetUIState holds UI elements that are themselves typed over this class, so
 * actions can be built into UI elements.
 */
namespace Telnobex
{
    using System;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using static Telnobex.Geometry.DomainTypes;

    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public class GlobalActions
    {
        /// <summary>
        /// Each Is* property only compares the stored tag, so it is correct only while every
        /// constructor passes the case number declared for that case in its UnionCase attribute.
        /// </summary>
        public bool IsNoop => _tag == 0;

        public bool IsToggleFullscreen => _tag == 1;

        public bool IsReset => _tag == 2;

        public bool IsLoadLevel => _tag == 3;

        public bool IsToggleFog => _tag == 4;

        public bool IsToggleGrid => _tag == 5;

        public bool IsToggleLogging => _tag == 6;

        public bool IsGameAction => _tag == 7;

        public bool IsAimAction => _tag == 8;

        public bool IsSetCameraRelative => _tag == 9;

        public bool IsResume => _tag == 10;

        public bool IsOptionsMenu => _tag == 11;

        public bool IsControlsMenu => _tag == 12;

        public bool IsPause => _tag == 13;

        public bool IsConfirm => _tag == 14;

        public bool IsSetUIState => _tag == 15;

        public bool IsExit => _tag == 16;

        /// <summary>
        /// The raw case number, 0 through 16, for callers that switch on it instead of testing the
        /// Is* properties one by one.
        /// </summary>
        public int Tag => _tag;

        /// <summary>
        /// Created once during static initialization, so every read of Noop returns that same
        /// instance; the other data-free cases below work the same way.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static GlobalActions Noop { get; } = new GlobalActions(0);

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static GlobalActions ToggleFullscreen { get; } = new GlobalActions(1);

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        public static GlobalActions Reset { get; } = new GlobalActions(2);

        /// <summary>
        /// The level is not built here: the stored curried function needs an IResourceManager and
        /// then an IRandom before it yields a World, and it runs only when a consumer invokes it.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
        public static GlobalActions NewLoadLevel(FSharpFunc<Telnobex.Presentation.DomainTypes.IResourceManager, FSharpFunc<Telnobex.Common.DomainTypes.IRandom, World>> item)
        {
            return new LoadLevel(item);
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
        public static GlobalActions ToggleFog { get; } = new GlobalActions(4);

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
        public static GlobalActions ToggleGrid { get; } = new GlobalActions(5);

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
        public static GlobalActions ToggleLogging { get; } = new GlobalActions(6);

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)]
        public static GlobalActions NewGameAction(DomainTypes.Action item)
        {
            return new GameAction(item);
        }

        /// <summary>
        /// Stores a function rather than an Action, so the final Action can be produced only once a
        /// Vec is supplied to it.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)]
        public static GlobalActions NewAimAction(FSharpFunc<Vec, DomainTypes.Action> item)
        {
            return new AimAction(item);
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)]
        public static GlobalActions NewSetCameraRelative(Vec item)
        {
            return new SetCameraRelative(item);
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 10)]
        public static GlobalActions Resume { get; } = new GlobalActions(10);

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 11)]
        public static GlobalActions OptionsMenu { get; } = new GlobalActions(11);

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 12)]
        public static GlobalActions ControlsMenu { get; } = new GlobalActions(12);

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 13)]
        public static GlobalActions Pause { get; } = new GlobalActions(13);

        /// <summary>
        /// Wraps another action with a string, so actions can nest: NewConfirm(Exit, s) has tag 14,
        /// and its Item1 has tag 16.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 14)]
        public static GlobalActions NewConfirm(GlobalActions item1, string item2)
        {
            return new Confirm(item1, item2);
        }

        /// <summary>
        /// The list's element type is parameterized by GlobalActions, so the UI elements it holds
        /// are typed to carry actions of this same class.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 15)]
        public static GlobalActions NewSetUIState(FSharpList<UI.DomainTypes.Element<GlobalActions>> item)
        {
            return new SetUIState(item);
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 16)]
        public static GlobalActions Exit { get; } = new GlobalActions(16);

        /// <summary>
        /// Backs the DebuggerDisplay attribute, where nq shows the returned text without
        /// surrounding quotes; it formats with F# structured printing, using a different format
        /// string from ToString.
        /// </summary>
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GlobalActions, string>>(new PrintfFormat<FSharpFunc<GlobalActions, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Uses the %+A structured format on this instance, so the printed text shows the case name
        /// and any payload fields.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GlobalActions, string>>(new PrintfFormat<FSharpFunc<GlobalActions, string>, Microsoft.FSharp.Core.Unit, string, string, GlobalActions>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Set once by the constructor and read by every Is* property and by Tag; nothing reassigns
        /// it after construction.
        /// </summary>
        internal readonly int _tag;

        /// <summary>
        /// Internal, so code outside the assembly can get instances only through the static
        /// properties and the New* factories.
        /// </summary>
        internal GlobalActions(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// The LoadLevel case, tag 3, created only by NewLoadLevel.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(Telnobex.GlobalActions.LoadLevelDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class LoadLevel : GlobalActions
        {
            /// <summary>
            /// The curried level builder: resource manager first, random source second, World as
            /// the result.
            /// </summary>
            internal readonly FSharpFunc<Telnobex.Presentation.DomainTypes.IResourceManager, FSharpFunc<Telnobex.Common.DomainTypes.IRandom, World>> item;

            internal LoadLevel(FSharpFunc<Telnobex.Presentation.DomainTypes.IResourceManager, FSharpFunc<Telnobex.Common.DomainTypes.IRandom, World>> item) : base(3)
            {
                this.item = item;
            }

            /// <summary>
            /// The mapping Field 3, 0 marks this as the first and only field of case 3.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            public FSharpFunc<Telnobex.Presentation.DomainTypes.IResourceManager, FSharpFunc<Telnobex.Common.DomainTypes.IRandom, World>> Item => this.item;
        }

        /// <summary>
        /// The GameAction case, tag 7, holding an already-built Action.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(Telnobex.GlobalActions.GameActionDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class GameAction : GlobalActions
        {
            internal readonly DomainTypes.Action item;

            internal GameAction(DomainTypes.Action item) : base(7)
            {
                this.item = item;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 0)]
            public DomainTypes.Action Item => this.item;
        }

        /// <summary>
        /// The AimAction case, tag 8; unlike GameAction it holds a function that still needs a Vec.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(Telnobex.GlobalActions.AimActionDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class AimAction : GlobalActions
        {
            internal readonly FSharpFunc<Vec, DomainTypes.Action> item;

            internal AimAction(FSharpFunc<Vec, DomainTypes.Action> item) : base(8)
            {
                this.item = item;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 0)]
            public FSharpFunc<Vec, DomainTypes.Action> Item => this.item;
        }

        /// <summary>
        /// The SetCameraRelative case, tag 9, carrying one Vec.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(Telnobex.GlobalActions.SetCameraRelativeDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetCameraRelative : GlobalActions
        {
            internal readonly Vec item;

            internal SetCameraRelative(Vec item) : base(9)
            {
                this.item = item;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 0)]
            public Vec Item => this.item;
        }

        /// <summary>
        /// The Confirm case, tag 14, which has two fields, unlike the other data cases with one
        /// each.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(Telnobex.GlobalActions.ConfirmDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Confirm : GlobalActions
        {
            /// <summary>
            /// The wrapped action, which can be any case, including another Confirm.
            /// </summary>
            internal readonly GlobalActions item1;

            internal readonly string item2;

            internal Confirm(GlobalActions item1, string item2) : base(14)
            {
                // Stored in the order given to NewConfirm, so Item1 returns the first argument and
                // Item2 the second.
                this.item1 = item1;
                this.item2 = item2;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 0)]
            public GlobalActions Item1 => this.item1;

            /// <summary>
            /// Field index 1 of case 14; Item1 above is index 0.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 1)]
            public string Item2 => this.item2;
        }

        /// <summary>
        /// The SetUIState case, tag 15, carrying an F# list of UI elements.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(Telnobex.GlobalActions.SetUIStateDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetUIState : GlobalActions
        {
            internal readonly FSharpList<UI.DomainTypes.Element<GlobalActions>> item;

            internal SetUIState(FSharpList<UI.DomainTypes.Element<GlobalActions>> item) : base(15)
            {
                this.item = item;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 15, 0)]
            public FSharpList<UI.DomainTypes.Element<GlobalActions>> Item => this.item;
        }

        /// <summary>
        /// The debugger shows this view in place of a LoadLevel, named by the DebuggerTypeProxy
        /// attribute on that class; it reads the internal field directly.
        /// </summary>
        internal class LoadLevelDebugView
        {
            internal GlobalActions.LoadLevel _obj;

            public LoadLevelDebugView(GlobalActions.LoadLevel obj)
            {
                this._obj = obj;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            public FSharpFunc<Telnobex.Presentation.DomainTypes.IResourceManager, FSharpFunc<Telnobex.Common.DomainTypes.IRandom, World>> Item => this._obj.item;
        }

        /// <summary>
        /// Debugger view for GameAction, exposing its one Action field as Item.
        /// </summary>
        internal class GameActionDebugView
        {
            internal GlobalActions.GameAction _obj;

            public GameActionDebugView(GlobalActions.GameAction obj)
            {
                this._obj = obj;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 0)]
            public DomainTypes.Action Item => this._obj.item;
        }

        /// <summary>
        /// Debugger view for AimAction; it shows the stored function object, not an Action, since
        /// no Vec has been applied.
        /// </summary>
        internal class AimActionDebugView
        {
            internal GlobalActions.AimAction _obj;

            public AimActionDebugView(GlobalActions.AimAction obj)
            {
                this._obj = obj;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 0)]
            public FSharpFunc<Vec, DomainTypes.Action> Item => this._obj.item;
        }

        /// <summary>
        /// Debugger view for SetCameraRelative, exposing its Vec.
        /// </summary>
        internal class SetCameraRelativeDebugView
        {
            internal GlobalActions.SetCameraRelative _obj;

            public SetCameraRelativeDebugView(GlobalActions.SetCameraRelative obj)
            {
                this._obj = obj;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 0)]
            public Vec Item => this._obj.item;
        }

        /// <summary>
        /// Debugger view for Confirm, exposing both fields with the same field indexes as Confirm
        /// itself.
        /// </summary>
        internal class ConfirmDebugView
        {
            internal GlobalActions.Confirm _obj;

            public ConfirmDebugView(GlobalActions.Confirm obj)
            {
                this._obj = obj;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 0)]
            public GlobalActions Item1 => this._obj.item1;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 1)]
            public string Item2 => this._obj.item2;
        }

        /// <summary>
        /// Debugger view for SetUIState, exposing the element list as Item.
        /// </summary>
        internal class SetUIStateDebugView
        {
            internal GlobalActions.SetUIState _obj;

            public SetUIStateDebugView(GlobalActions.SetUIState obj)
            {
                this._obj = obj;
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 15, 0)]
            public FSharpList<UI.DomainTypes.Element<GlobalActions>> Item => this._obj.item;
        }
    }
}
