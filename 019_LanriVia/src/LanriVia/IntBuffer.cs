/*
 * Wraps an int array, and the setter stores the given reference, including null, without copying
 * it.
 */
namespace LanriVia
{
  internal class IntBuffer
  {
    private int[] values;

    public int[] Values() => this.values;

    public void Values(int[] A_0) => this.values = A_0;
  }
}
