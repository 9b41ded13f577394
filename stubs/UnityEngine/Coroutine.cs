// Stand-in for UnityEngine.Coroutine: a running IEnumerator and what it waits for.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int lastStepFrame = -1;
        private float resumeTime;
        private object waitingFor;

        /// <summary>
        /// Runs the routine to its next yield and records what it waits for.
        /// </summary>
        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (System.Exception ex)
            {
                done = true;
                Engine.LogException(ex);
                return;
            }
            if (!more)
            {
                done = true;
                return;
            }
            waitingFor = routine.Current;
            WaitForSeconds wait = waitingFor as WaitForSeconds;
            if (wait != null)
                resumeTime = Time.time + wait.seconds;
        }

        internal bool Ready()
        {
            if (waitingFor is WaitForSeconds)
                return Time.time >= resumeTime - 0.0001f;
            WWW www = waitingFor as WWW;
            if (www != null)
                return www.isDone;
            Coroutine inner = waitingFor as Coroutine;
            if (inner != null)
                return inner.done;
            // Any other yielded value resumes next frame; Unity would wait on one such as an
            // AsyncOperation.
            return true;
        }
    }
}
