/*
 * Tracks recent frame durations for an on-screen performance overlay and draws them when logging
 * is enabled. Each frame the caller passes the current time to update, which returns a new
 * immutable counter with the elapsed seconds appended to a history capped at frameHistoryMaxLength
 * samples. avgFps turns that history into a mean rate, message formats it with a render count, and
 * render adds a frame-time graph and that text to the renderer's lists. The nested record type
 * holds the font, the previous timestamp and the sample list, with F#-style structural equality
 * and hashing.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Telnobex.Presentation;

namespace Telnobex.Telemetry
{
    public static class StatCounter
    {
        /// <summary>
        /// Cap on stored samples; once reached, each new sample evicts the oldest so the list
        /// length stays at this value.
        /// </summary>
        public const int frameHistoryMaxLength = 100;

        /// <summary>
        /// Returns a new counter rather than mutating, so callers must keep the returned value for
        /// the next frame.
        /// </summary>
        public static DomainTypes.StatCounter update(DateTime now, DomainTypes.StatCounter @this)
        {
            // Elapsed time in seconds, e.g. 16.7 ms between calls gives 0.0167.
            var frameTime = (now - @this.Prev).TotalMilliseconds / 1000f;
            // A zero or negative gap (same timestamp or a clock step backwards) returns the
            // counter untouched, leaving Prev unchanged as well, so no zero sample can later cause
            // a division by zero.
            if (frameTime <= 0)
            {
                return @this;
            }


            FSharpList<double> frameTimes;

            // At capacity the head, which is the oldest sample, is dropped before appending,
            // giving a sliding window of the newest 100 frames.
            if (@this.FrameTimes.Length >= frameHistoryMaxLength)
            {
                frameTimes = ListModule.Append(
                                    @this.FrameTimes.Tail,
                                    FSharpList<double>.Cons(
                                        frameTime, FSharpList<double>.Empty));
            }
            else
            {
                frameTimes = ListModule.Append(
                                    @this.FrameTimes,
                                    FSharpList<double>.Cons(
                                        frameTime, FSharpList<double>.Empty));
            }

            return new DomainTypes.StatCounter(@this.Font, now, frameTimes);
        }
        
        /// <summary>
        /// Computes the reciprocal of the mean frame time, which differs from averaging per-frame
        /// rates; e.g. samples 0.01 and 0.03 give mean 0.02 and so 50 FPS, not 66.7.
        /// </summary>
        public static double avgFps(DomainTypes.StatCounter @this)
        {
            var numerator = 1f;
            var frameTimes = @this.FrameTimes;
            // An empty history throws an ArgumentException naming "source"; callers must ensure at
            // least one sample first, as render does.
            if (frameTimes.IsEmpty)
            {
                throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputSequenceEmptyString, "source");
            }
            var d = 0d;
            foreach (var frameTime in frameTimes)
            {
                d += frameTime;
            }
            var l = frameTimes.Length;
            return numerator / (d / l);
        }

        /// <summary>
        /// Builds the two-line overlay text with one decimal of FPS; inherits avgFps's exception on
        /// an empty history.
        /// </summary>
        public static string message(int renderableCount, DomainTypes.StatCounter @this)
        {
            var avgFps = StatCounter.avgFps(@this);
            return ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<double, FSharpFunc<int, string>>, Microsoft.FSharp.Core.Unit, string, string>(
                    "AVG FPS: %.1f\nRender instructions: %d")).Invoke(avgFps).Invoke(renderableCount);
        }

        /// <summary>
        /// Does nothing unless logging is on and at least one sample exists, which keeps message
        /// from throwing.
        /// </summary>
        public static void render(Renderer renderer, Telnobex.Common.DomainTypes.Settings settings, DomainTypes.StatCounter @this)
        {
            if(settings.logging)
            {
                if(@this.FrameTimes.Length > 0)
                {
                    // Maps sample index to a screen point: x steps 2 pixels from 200, and y comes
                    // from the frame's instantaneous rate, e.g. a 1/60 s frame gives 60 FPS, diff
                    // 10, y 60; higher rates give smaller y.
                    var frameTimes 
                        = ListModule.MapIndexed(FuncConvert.FromFunc<int, double, Telnobex.Common.DomainTypes.VecI>((x, frameTime) =>
                        {
                            var avgFps = 1f / frameTime;
                            // The cast truncates the rate toward zero before subtracting.
                            var diff = 70 - (int)avgFps;
                            return new Telnobex.Common.DomainTypes.VecI(x * 2 + 200, diff + 50);
                        }), @this.FrameTimes);

                    renderer.screenPaths.Add(
                        new Telnobex.Presentation.DomainTypes.ScreenPath(
                            Microsoft.Xna.Framework.Color.White, 
                            frameTimes, 
                            1f));

                    renderer.texts.Add(
                        new Telnobex.Presentation.DomainTypes.Text(message(renderer.renderInstructionCount, @this),
                                        Telnobex.Presentation.DomainTypes.SpriteTarget.NewScreen((new Telnobex.Common.DomainTypes.VecI(5, 5), new Telnobex.Common.DomainTypes.VecI(50, 50))),
                                        @this.Font,
                                        Microsoft.Xna.Framework.Color.White,
                                        1f,
                                        1f));
                }
            }
        }
    }

    [AutoOpen]
    public static class DomainTypes
    {
        /// <summary>
        /// Immutable record of the overlay state; equality and hashing cover all three fields.
        /// </summary>
        [Serializable]
        public sealed class StatCounter : IEquatable<StatCounter>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SpriteFont spriteFont;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal DateTime previousTime;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<double> frameTimeSamples;

            public StatCounter(SpriteFont font, DateTime prev, FSharpList<double> frameTimes)
            {
                this.spriteFont = font;
                this.previousTime = prev;
                this.frameTimeSamples = frameTimes;
            }

            public SpriteFont Font { get => this.spriteFont; }
            public DateTime Prev { get => this.previousTime; }
            public FSharpList<double> FrameTimes { get => this.frameTimeSamples; }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<StatCounter, string>, Microsoft.FSharp.Core.Unit, string, string>("%+A")).Invoke(this);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                var hash = 0;
                // Fields are folded in the order samples, time, font; each step mixes the running
                // hash with shifts, so changing the order changes every hash value.
                hash = -1640531527 + (this.frameTimeSamples.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.previousTime) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.spriteFont) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Comparer-based equality used by structural collections; font and sample list are
            /// compared through comp.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as StatCounter;
                if (other == null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.spriteFont, other.spriteFont)
                    && DateTime.Equals(this.previousTime, other.previousTime)
                    && this.frameTimeSamples.Equals(other.frameTimeSamples, comp);
            }

            /// <summary>
            /// Uses the F# ER equality variant, under which NaN samples compare equal to
            /// themselves, so this can disagree with the comparer overload for such values.
            /// </summary>
            public bool Equals(StatCounter obj)
            {
                if (obj == null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.spriteFont, obj.spriteFont)
                    && DateTime.Equals(this.previousTime, obj.previousTime)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.frameTimeSamples, obj.frameTimeSamples);
            }

            public override bool Equals(object obj)
            {
                var other = obj as StatCounter;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }
    }
}
