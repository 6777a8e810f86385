namespace NORDENEX
{
    /// <summary>
    /// Small helpers over numeric arrays.
    /// </summary>
    internal static class NumArrayOps
    {
        /// <summary>
        /// Index of the smallest element; the first one wins a tie.
        /// </summary>
        public static int MinIndex(float[] values)
        {
            int index = 0;
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < values[index])
                    index = i;
            }

            return index;
        }
    }
}
