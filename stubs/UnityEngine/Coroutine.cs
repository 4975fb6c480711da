// Stands in for the Unity engine: coroutines and what they wait for (null: next frame, WaitForSeconds,
// WaitForEndOfFrame, another Coroutine or IEnumerator, WWW, AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal float _resumeAt;
        internal int _yieldFrame;
        internal bool _yieldAtEnd;
        internal bool _done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool _isDone;

        public bool isDone { get { return _isDone; } }
        /// <summary>
        /// Progress jumps from 0 to 1 in this stub, while Unity reports values in between as the
        /// operation runs.
        /// </summary>
        public float progress { get { return _isDone ? 1f : 0f; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object _asset;

        public Object asset { get { return _asset; } }
    }
}
