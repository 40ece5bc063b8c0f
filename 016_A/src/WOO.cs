namespace A {
    /// <summary>
    /// Hands the engine's object on as YCV. YCV is written from its callers, with no COM
    /// interface id or member order (no file gives them), so the engine's COM object cannot be
    /// cast to it: that fails plainly here; null stays null.
    /// </summary>
    internal sealed class WOO {
        internal static YCV I(object I)
        {
            if (I != null && System.Runtime.InteropServices.Marshal.IsComObject(I))
            {
                throw new System.NotSupportedException("the engine's database object cannot be handed on as YCV: no file gives its COM interface id or member order");
            }
            return (YCV)I;
        }
    }
}
