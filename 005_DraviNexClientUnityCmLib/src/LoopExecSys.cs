/*
 * Declares a parameterless delegate type that returns a bool.
 */
using DraviNex.ClientUnity.CmLib.MyConcurrent;

namespace DraviNex.ClientUnity.CmLib
{
    public delegate bool DelegateIsSysContinuable();
}
