/*
 * A generic wrapper that carries one payload of type T in Data.
 */
namespace com.melnezo.garvibex.core.share.signal
{
	public class SignalArgs<T>
	{
		public T Data;
	}
}
