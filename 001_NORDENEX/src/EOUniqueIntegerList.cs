/*
 * Keeps a list of distinct integers in the order they were first added, backed by a List<int>. Add
 * skips a value already present, found by a linear search, so each add costs time in proportion to
 * the count. Enumeration uses a nested enumerator that reads the list by position on every step.
 * Equals compares the lists as sets: order is ignored, so {1, 2} equals {2, 1}.
 */
using System;
using System.Collections.Generic;

using TELSABEX;

public class EOUniqueIntegerList : IUniqueList<int>, ICloneable, IEquatable<EOUniqueIntegerList>
{
   private List<int> m_list;

   internal class UniqueIntegerListEnumerator : IEnumerator<int>
   {
      private EOUniqueIntegerList m_list;
      /// <summary>
      /// Starts at -1 so that the first MoveNext lands on index 0; Current is valid only after
      /// MoveNext has returned true.
      /// </summary>
      private int m_index;

      public UniqueIntegerListEnumerator(EOUniqueIntegerList list)
      {
         m_list = list;
         m_index = -1;
      }

      // IEnumerator<int>
      int IEnumerator<int>.Current 
      { 
         get { return m_list[m_index]; } 
      }
      
      // IDisposable
      void IDisposable.Dispose() { }

      // IEnumerator
      object System.Collections.IEnumerator.Current
      {
         get { return m_list[m_index]; }
      }

      bool System.Collections.IEnumerator.MoveNext()
      {
         m_index++;
         return m_index < m_list.Count;
      }

      void System.Collections.IEnumerator.Reset()
      {
         m_index = -1;
      }
   }

   public EOUniqueIntegerList() { m_list = new List<int>(); }
   /// <summary>
   /// Copies the backing list, so adding to or removing from the copy leaves the source unchanged.
   /// </summary>
   public EOUniqueIntegerList(EOUniqueIntegerList copyme) { m_list = new List<int>(copyme.m_list); }

   public void Add(int i)
   {
      if (m_list.Contains(i) != true)
         m_list.Add(i);
   }

   public void Clear()
   {
      m_list.Clear();
   }

   public object Clone()
   {
      return new EOUniqueIntegerList(this);
   }

   public bool Contains(int i)
   {
      return m_list.Contains(i);
   }

   public int Count
   {
      get { return m_list.Count; }
   }

   public int this[int i]
   {
      get { return m_list[i]; }
   }

   public bool Equals(EOUniqueIntegerList other)
   {
      // Since Add keeps values distinct, equal counts plus every element found in the other list
      // means both hold the same set.
      if (this.Count != other.Count)
         return false;

      foreach(int i in m_list)
         if (other.Contains(i) != true)
            return false;

      return true;
   }

   IEnumerator<int> IEnumerable<int>.GetEnumerator()
   {
      return new UniqueIntegerListEnumerator(this);
   }

   System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
   {
      return new UniqueIntegerListEnumerator(this);
   }

   public bool Remove(int i)
   {
      return m_list.Remove(i);
   }
}
