/*
 * Provides custom yield instructions that let a Unity coroutine wait on a DOTween tween. Each
 * class stores the tween, and Unity polls keepWaiting every frame, resuming the coroutine once it
 * returns false. Every condition first checks t.active, so a killed tween ends the wait instead of
 * blocking it.
 */
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            readonly Tween t;

            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting
            {
                get { return t.active && !t.IsComplete(); }
            }
        }

        public class WaitForRewind : CustomYieldInstruction
        {
            readonly Tween t;

            public WaitForRewind(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting
            {
                // Position is multiplied by completed loops plus one, so the product is zero only
                // at the very start; waiting lasts until the tween has played once and then
                // returned there.
                get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); }
            }
        }

        public class WaitForKill : CustomYieldInstruction
        {
            readonly Tween t;

            public WaitForKill(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting
            {
                get { return t.active; }
            }
        }

        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            readonly Tween t;
            readonly int elapsedLoops;

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }

            public override bool keepWaiting
            {
                // For elapsedLoops of 2, the wait ends once two loops have completed.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }
        }

        public class WaitForPosition : CustomYieldInstruction
        {
            readonly Tween t;
            readonly float position;

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }

            public override bool keepWaiting
            {
                // The compared value is position times completed loops plus one: position 0.5
                // after one completed loop gives 1.0, which ends a wait for position 1.
                get { return t.active && t.position * (t.CompletedLoops() + 1) < position; }
            }
        }

        public class WaitForStart : CustomYieldInstruction
        {
            readonly Tween t;

            public WaitForStart(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting
            {
                get { return t.active && !t.playedOnce; }
            }
        }
    }
}
