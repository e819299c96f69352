/*
 * Holds the human player's state as an immutable core, and wraps it in a mutable holder that the
 * rest of the game reads. HumanPlayer keeps one HumanPlayerCore in self and replaces the whole
 * core on every change. Its property setters rebuild the core with one field swapped, and Update
 * swaps in the result of HumanPlayerCoreModule.update. The module part here turns a digit key plus
 * modifiers into a control-group event, and modifier state into a queued or an immediate command.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Input;
using static Telnobex.Common.DomainTypes;
using static Telnobex.DomainTypes;
using static Telnobex.Presentation.DomainTypes;
using static Telnobex.UI.DomainTypes;
using Action = Telnobex.DomainTypes.Action;

namespace Telnobex
{
    // The human player's state: selection, mouse, camera, 10 control groups, minerals, pressed.
    public sealed class HumanPlayerCore
    {
        internal readonly Selection selection;
        internal readonly VecI mouse;
        internal readonly Camera camera;
        /// <summary>
        /// Ten lists, indexed 0 to 9 to match keys D0 to D9; create fills each one with an empty
        /// list.
        /// </summary>
        internal readonly FSharpList<FSharpList<IUnit>> groups;
        internal readonly int minerals;
        internal readonly bool pressed;

        public HumanPlayerCore(Selection selection, VecI mouse, Camera camera, FSharpList<FSharpList<IUnit>> groups, int minerals, bool pressed)
        {
            this.selection = selection;
            this.mouse = mouse;
            this.camera = camera;
            this.groups = groups;
            this.minerals = minerals;
            this.pressed = pressed;
        }

        internal int Minerals => minerals;
    }

    public static partial class HumanPlayerCoreModule
    {
        // Digit keys: no modifier selects the group, Ctrl creates, Shift appends, Alt creates exclusively (Alt + Shift appends exclusively).
        public static FSharpOption<Tuple<GroupEvent, int>> optsToGroupInt(FSharpSet<ButtonModifier> mods, Keys key, Microsoft.FSharp.Core.Unit unitVar)
        {
            // Any key outside D0..D9 gives None (null), so ordinary keys never touch the groups.
            if (key < Keys.D0 || key > Keys.D9) return null;
            bool alt = mods.Contains(ButtonModifier.Alt), shift = mods.Contains(ButtonModifier.Shift);
            // Alt wins over Ctrl, and Ctrl wins over Shift: Ctrl+Shift+4 gives Create, and
            // Alt+Ctrl+4 gives ExclusiveCreate.
            GroupEvent groupEvent = alt ? (shift ? GroupEvent.ExclusiveAppend : GroupEvent.ExclusiveCreate)
                : mods.Contains(ButtonModifier.Ctrl) ? GroupEvent.Create
                : shift ? GroupEvent.Append : GroupEvent.Select;
            // The index is the offset from D0, so D7 gives 7, and the result always lies in 0..9.
            return FSharpOption<Tuple<GroupEvent, int>>.Some(Tuple.Create(groupEvent, key - Keys.D0));
        }

        // Shift queues the action after the current ones, else it replaces them.
        public static Command createCommand(FSharpSet<ButtonModifier> mods, Action action) =>
            mods.Contains(ButtonModifier.Shift) ? Command.NewQueue(action) : Command.NewPerform(action);
    }

    // The mutable holder the world and the game read.
    public class HumanPlayer
    {
        /// <summary>
        /// Reassigned on every change, and the core's fields are readonly, so code still holding an
        /// older core keeps seeing the older values.
        /// </summary>
        public HumanPlayerCore self;

        public HumanPlayer(WorldMap map)
        {
            self = HumanPlayerCoreModule.create(map);
        }

        public Camera Camera
        {
            get => self.camera;
            // Each setter copies every other field into a new core, so setting Camera leaves the
            // selection, groups and minerals as they were.
            set => self = new HumanPlayerCore(self.selection, self.mouse, value, self.groups, self.minerals, self.pressed);
        }

        public Selection Selection
        {
            get => self.selection;
            set => self = new HumanPlayerCore(value, self.mouse, self.camera, self.groups, self.minerals, self.pressed);
        }

        public int Minerals
        {
            get => self.minerals;
            set => self = new HumanPlayerCore(self.selection, self.mouse, self.camera, self.groups, value, self.pressed);
        }

        // Selection, groups, mouse and camera from this frame's events.
        public void Update(IWorld world, Settings settings, double dt, VecI resolution, FSharpList<Event> events)
        {
            // Events are handled in list order, each against the state left by the one before, and
            // then the camera is advanced once from the final state.
            self = HumanPlayerCoreModule.update(world, settings, dt, resolution, events, self);
        }

        // The orders this frame's events give the selected units.
        public FSharpList<Tuple<IUnit, Command>> Orders(IWorld world, VecI resolution, FSharpList<Event> events) =>
            SeqModule.ToList(SeqModule.Collect<Event, IEnumerable<Tuple<IUnit, Command>>, Tuple<IUnit, Command>>(
                new Adapters.SelectorTable.ActionHandler { @this = this, world = world, resolution = resolution }, events));
    }
}
