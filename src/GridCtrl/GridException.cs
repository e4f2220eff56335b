using System;

namespace GridCtrl
{
    /// <summary>
    /// Class used to inform an invalid operation
    /// </summary>
    public class GridException : Exception
    {
        /// <summary>
        /// Constructor with a main message
        /// </summary>
        /// <param name="message"></param>
        public GridException(String message) : base(message) { }

        /// <summary>
        /// Constructor with a main message and an inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public GridException(String message, Exception inner) : base(message, inner) { }
    }
}
