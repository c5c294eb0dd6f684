/*
 * Defines an exception type for propagation failures. Its constructors pass the message, inner
 * exception or serialization data straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Vallero.OrbitTools
{
   [Serializable]
   public class PropagationException : Exception
   {
      public PropagationException()
      {
      }

      public PropagationException(string message) : base(message)
      {
      }

      public PropagationException(string message, Exception inner) : base(message, inner)
      {
      }

      /// <summary>
      /// Used by binary serialization to rebuild the exception from serialized data.
      /// </summary>
      protected PropagationException(SerializationInfo info, StreamingContext context) : base(info, context)
      {
      }
   }
}
