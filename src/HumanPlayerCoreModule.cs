/*
 * Implements the human player's per-frame logic over the immutable HumanPlayerCore. create builds
 * the starting state. update folds handle over the frame's events in order; each event may change
 * the selection, the mouse position and the ten control groups, and the camera is advanced once
 * afterwards. action turns one event into orders for the selected units, mapping right-clicks to
 * moves or rally points and certain keys to actions. GroupEvent is the five-case kind of a
 * control-group key press: optsToGroupInt produces it, and updateGroups and handle read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Telnobex.Common.DomainTypes;
using static Telnobex.DomainTypes;
using static Telnobex.Geometry.DomainTypes;
using static Telnobex.Presentation.DomainTypes;
using static Telnobex.UI.DomainTypes;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework.Input;
using Action = Telnobex.DomainTypes.Action;

namespace Telnobex 
{
    public static partial class HumanPlayerCoreModule 
    {
        public static HumanPlayerCore create(WorldMap map) 
        {
            // Starts with no units selected; the selection's tag decides which units take the
            // Q/W/E/R abilities in action.
            var selection = new Selection(ListModule.Empty<IUnit>(), Tag.Offensive);
            var mouse = new VecI(100, 100);
            var camera = new Camera(map.spawnPos, 1, 1, 1);
            // Ten empty groups, one per digit key, so every index that optsToGroupInt yields is in
            // range.
            var groups = ListModule.Initialize(10, FuncConvert.FromFunc<int, FSharpList<IUnit>>(_ => ListModule.Empty<IUnit>()));
            int minerals = 100;
            var pressed = false;
            return new HumanPlayerCore(selection, mouse, camera, groups, minerals, pressed);
        }

        public static FSharpOption<Tuple<GroupEvent, int>> uiToGroupEvent(Event @event) 
        {
            // Only a key press can be a group event; mouse buttons and all other events fall
            // through to None.
            if (@event is Event.ButtonDown buttonDown && buttonDown.item1 is ButtonPress.Key key) 
            {
                return optsToGroupInt(buttonDown.item2, key.item, null);
            }
            return null;
        }

        public static FSharpList<FSharpList<IUnit>> updateGroups(Event @event, HumanPlayerCore @this)
        {
            var opt = uiToGroupEvent(@event);
            return OptionModule.DefaultValue(
                @this.groups,
                OptionModule.Map(
                    FuncConvert.FromFunc<Tuple<GroupEvent, int>, FSharpList<FSharpList<IUnit>>>(x =>
                    {
                        var groupEvent = x.Item1;
                        var index = x.Item2;
                        // This is the selection from before the current event, because handle
                        // passes in the old state.
                        var units = @this.selection.units;
                        return ListModule.MapIndexed(FuncConvert.FromFunc<int, FSharpList<IUnit>, FSharpList<IUnit>>((i, group) => 
                        {
                            // For the targeted group, Select leaves it as it is and both Create
                            // variants replace it with the selection. Both Append variants put the
                            // selection first, followed by the old members not in it. For example,
                            // group [a,b] with selection [b,c] becomes [b,c,a].
                            if (index == i) {
                                return groupEvent switch 
                                {
                                       { IsSelect: true } => group,
                                       { IsCreate: true } => units,
                                       { IsAppend: true } => Operators.op_Append(units, ListModule.Except(units, group)),
                                       { IsExclusiveCreate: true } => units,
                                       { IsExclusiveAppend: true } => Operators.op_Append(units, ListModule.Except(units, group)),
                                       _ => group
                                };
                            }
                            // Every other group changes only under the exclusive variants, which
                            // remove the selected units, so those units end up in the targeted
                            // group alone.
                            return groupEvent switch 
                            {
                                { IsSelect: true } => group,
                                { IsCreate: true } => group,
                                { IsAppend: true } => group,
                                { IsExclusiveCreate: true } => ListModule.Except(units, group),
                                { IsExclusiveAppend: true } => ListModule.Except(units, group),
                                _ => group
                            };
                        }), @this.groups);
                    }),
                    opt));
        }

        public static HumanPlayerCore handle(IWorld world, VecI resolution, Event @event, HumanPlayerCore @this)
        {
            var opt = uiToGroupEvent(@event);
            Selection selection;
            // A plain digit press recalls the stored group as the new selection; every other
            // event, including the other group events, goes through the usual selection update.
            if (opt != null && opt.Value.Item1.IsSelect)
            {
                var index = opt.Value.Item2;
                selection = Unit.Selection.set(@this.groups[index], @this.selection);
            }
            else
            {
                // The rectangle is the whole screen, from (0,0) to resolution, mapped to world
                // coordinates with the current camera.
                var rect = Presentation.Camera.screenToWorldRect(new VecI(0, 0), resolution, resolution, @this.camera);
                var selStartPos = rect.Item1;
                var selEndPos = rect.Item2;
                var screenToWorld = FuncConvert.FromFunc<VecI, Vec>(pos => Presentation.Camera.screenToWorld(pos, resolution, @this.camera));
                selection = Detail.selectionUpdate(screenToWorld, selStartPos, selEndPos, world, @event, @this.selection);
            }

            // The mouse changes only on MouseMove; the camera, minerals and pressed pass through
            // unchanged here.
            return new HumanPlayerCore
                (selection,
                 @event is Event.MouseMove mouseMove ? 
                 mouseMove.item : @this.mouse,
                 @this.camera,
                 updateGroups(@event, @this),
                 @this.minerals,
                 @this.pressed);
        }

        public static HumanPlayerCore update(
            IWorld world,
            Settings settings,
            double dt,
            VecI resolution,
            FSharpList<Event> events,
            HumanPlayerCore @this)
        {
            // Each event is handled against the state left by the one before it; an empty list
            // keeps the state as it is.
            var newState = events.IsEmpty
                ? @this
                : events.Skip(1).Aggregate(handle(world, resolution, events.Head, @this),
                                           (state, evnt) => handle(world, resolution, evnt, state));
            
            // The camera is updated once per frame even when there are no events. It uses the
            // final mouse position, the scroll picked from all of the events, and bounds from the
            // origin to the world map's size.
            return new HumanPlayerCore(newState.selection,
                                         newState.mouse, 
                                         Presentation.Camera.update(new Presentation.Camera.UpdateInfo(settings,
                                                                             dt,
                                                                             newState.mouse,
                                                                             Detail.pickScroll.Invoke(events),
                                                                             resolution,
                                                                             new Tuple<Vec, Vec>(Vec.Zero, Environment.WorldMap.size.Invoke(world.Map))), newState.camera),
                                         newState.groups, newState.minerals, newState.pressed);

        }

        public static IEnumerable<Tuple<IUnit, Command>> action(IWorld world, VecI resolution, Event @event, HumanPlayerCore @this)
        {
            // The selection's middle is computed lazily and shared across units. It is forced only
            // by a plain right-click on empty ground, and then only once for all units.
            var middle = Microsoft.FSharp.Control.LazyExtensions.Create(FuncConvert.FromFunc<Vec>(() => OptionModule.GetValue(Detail.smartAvg(100, ListModule.Map(FuncConvert.FromFunc<IUnit, Vec>(unit => unit.Pos), @this.selection.units)))));
            return SeqModule.Choose(FuncConvert.FromFunc<IUnit, FSharpOption<Tuple<IUnit, Command>>>(unit =>
                                               {
                                                   // Only button presses give orders; any other event
                                                   // yields None for every unit.
                                                   if (!(@event is Event.ButtonDown buttonDown)) return null;
                                                   // The press's screen position in world coordinates
                                                   // is the target for both clicks and keys, so a key
                                                   // order aims at the cursor.
                                                   var worldPos = Presentation.Camera.screenToWorld(buttonDown.item3, resolution, @this.camera);
                                                   var mods = buttonDown.item2;

                                                   if (buttonDown.item1.IsRight)
                                                   {
                                                       // If a unit is found exactly at the point (radius
                                                       // 0), every selected unit moves to that unit's
                                                       // position.
                                                       var target = SeqModule.TryHead(world.Find(worldPos, 0));
                                                       Action action;
                                                       if (target != null)
                                                       {
                                                           action = Action.NewMove(target.Value.Pos);
                                                       }
                                                       else if (mods.Contains(ButtonModifier.Ctrl))
                                                       {
                                                           action = Action.NewRallyPoint(worldPos);
                                                       }
                                                       else
                                                       {
                                                           // On empty ground, units keep their spread around
                                                           // the selection's middle, with the distance clamped
                                                           // to 25..50. A unit 10 from the middle lands 25 from
                                                           // the click, and one 80 away lands 50 away, each in
                                                           // its own direction.
                                                           var offset = unit.Pos - middle.Value;
                                                           var distance = global::Common.clamp<double>(25, 50).Invoke(Geometry.Vec.length(offset));
                                                           var standOffset = Geometry.Vec.normalize(offset) * distance;
                                                           action = Action.NewMove(worldPos + standOffset);
                                                       }

                                                       return FSharpOption<Tuple<IUnit, Command>>.Some(Tuple.Create(
                                                           unit,
                                                           createCommand(mods, action)));
                                                   }

                                                   if (buttonDown.item1 is ButtonPress.Key key)
                                                   {
                                                       // Escape, A, S, U and Y apply to every selected
                                                       // unit. Q, W, E and R apply only to units whose tags
                                                       // contain the selection's tag; the other units get
                                                       // None.
                                                       FSharpOption<Action> keyAction = key.item switch
                                                       {
                                                           Keys.Escape => FSharpOption<Action>.Some(Action.Cancel),
                                                           Keys.A => FSharpOption<Action>.Some(Action.NewAttackMove(worldPos)),
                                                           Keys.S => FSharpOption<Action>.Some(Action.Stop),
                                                           Keys.U => FSharpOption<Action>.Some(Action.NewWorkerRallyPoint(worldPos)),
                                                           Keys.Y => FSharpOption<Action>.Some(Action.NewRallyPoint(worldPos)),
                                                           _ when unit.Tags.Contains(@this.selection.selectionTag) => key.item switch
                                                           {
                                                               Keys.E => FSharpOption<Action>.Some(Action.Ability3),
                                                               Keys.Q => FSharpOption<Action>.Some(Action.Ability1),
                                                               Keys.R => FSharpOption<Action>.Some(Action.Ability4),
                                                               Keys.W => FSharpOption<Action>.Some(Action.Ability2),
                                                               _ => null
                                                           },
                                                           _ => null
                                                       };

                                                       return OptionModule.Map(
                                                           FuncConvert.FromFunc<Action, Tuple<IUnit, Command>>(chosen => Tuple.Create(unit, createCommand(mods, chosen))),
                                                           keyAction);
                                                   }

                                                   // Left clicks and any other button give no order.
                                                   return null;
                                               }), @this.selection.units);
                                               
        }

        /// <summary>
        /// Five values, Select to ExclusiveAppend, tagged 0 to 4; equality, hashing and ordering
        /// all go by the tag alone.
        /// </summary>
        [Serializable]
        public sealed class GroupEvent : IEquatable<GroupEvent>, IStructuralEquatable, IComparable<GroupEvent>, IComparable, IStructuralComparable
        {
            private readonly int _tag;

            internal GroupEvent(int tag)
            {
                _tag = tag;
            }

            public static GroupEvent Select { get; } = new GroupEvent(0);
            public static GroupEvent Create { get; } = new GroupEvent(1);
            public static GroupEvent Append { get; } = new GroupEvent(2);
            public static GroupEvent ExclusiveCreate { get; } = new GroupEvent(3);
            public static GroupEvent ExclusiveAppend { get; } = new GroupEvent(4);

            public bool IsSelect => Tag == 0;
            public bool IsCreate => Tag == 1;
            public bool IsAppend => Tag == 2;
            public bool IsExclusiveCreate => Tag == 3;
            public bool IsExclusiveAppend => Tag == 4;

            public int Tag => _tag;

            public override string ToString()
            {
                switch (_tag)
                {
                    case 0: return "Select";
                    case 1: return "Create";
                    case 2: return "Append";
                    case 3: return "ExclusiveCreate";
                    // Any tag other than 0 to 3 prints as ExclusiveAppend.
                    default: return "ExclusiveAppend";
                }
            }

            public int CompareTo(GroupEvent obj)
            {
                if (obj == null) return 1;
                // The difference of the tags gives the sign, so Select against Append gives -2 and
                // the ordering follows declaration order.
                return _tag == obj._tag ? 0 : _tag - obj._tag;
            }

            public int CompareTo(object obj)
            {
                // Casts directly, so an argument that is not a GroupEvent throws
                // InvalidCastException, while null gives 1.
                return CompareTo((GroupEvent)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // The comparer is ignored, since the tag is a plain int.
                return CompareTo((GroupEvent)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                return _tag;
            }

            public override int GetHashCode()
            {
                return _tag;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return obj is GroupEvent other && _tag == other._tag;
            }

            public bool Equals(GroupEvent obj)
            {
                return obj != null && _tag == obj._tag;
            }

            public override bool Equals(object obj)
            {
                return obj is GroupEvent other && Equals(other);
            }
        }
    }
}
