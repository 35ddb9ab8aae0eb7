/*
 * Sort key carrying rank, weight and level, of which only rank affects ordering.
 */
using System;

namespace LanriVia
{
  internal class SortKey2 : IComparable
  {
    private int rank;
    private int weight;
    private int level;

    public int Weight() => this.weight;

    public void Weight(int A_0) => this.weight = A_0;

    public int Rank() => this.rank;

    public void Rank(int A_0) => this.rank = A_0;

    public int Level() => this.level;

    public void Level(int A_0) => this.level = A_0;

    public int CompareTo(object second)
    {
      SortKey2 other = second as SortKey2;
      // Compares by subtracting ranks, so rank 3 against rank 5 gives -2, and anything that is not
      // a SortKey2, including null, gives -1.
      return other != null ? this.Rank() - other.Rank() : -1;
    }
  }
}
