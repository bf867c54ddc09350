// Stand-in for UnityEngine.Events (UnityAction, UnityEvent<T0>) and UnityEngine.UI's
// ContentSizeFitter: listeners kept and invoked; no layout is computed.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (var l in m_Listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        /// <summary>
        /// Setting these fit modes resizes nothing, unlike Unity.
        /// </summary>
        public FitMode horizontalFit, verticalFit;
    }
}
