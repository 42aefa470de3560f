using System;
using System.Diagnostics;
using System.IO;

namespace Utilities
{
   /// <summary>
   /// The logging utility allows for concurrent logging to either a file, the console, the trace or all three.
   /// </summary>
   public static class Logger
   {
      /// <summary>
      /// Owned by the caller. The logger never closes or disposes it.
      /// </summary>
      private static TextWriter m_textWriter = null;
      private static Boolean    m_bWriteToTrace;
      private static Boolean    m_bWriteToConsole;

      /// <summary>
      /// Constructor.  Static in this case because we want the class to act 
      /// in a singleton fashion.
      /// </summary>
      static Logger()
      {
         // By default, output goes to the console only.
         m_textWriter = null;
         // Set our defaults.
         m_bWriteToConsole = true;
         m_bWriteToTrace = false;
      }

      /// <summary>
      /// Whether or not to write to the trace.
      /// </summary>
      public static Boolean WriteToTrace
      {
         get { return m_bWriteToTrace; }
         set { m_bWriteToTrace = value; }
      }

      /// <summary>
      /// Whether or not to write to the console
      /// </summary>
      public static Boolean WriteToConsole
      {
         get { return m_bWriteToConsole; }
         set { m_bWriteToConsole = value; }
      }

      /// <summary>
      /// Where the log should be written.
      /// </summary>
      public static void SetLogOutput(TextWriter textWriter)
      {
         // Passing null turns off file output. Replacing the writer does not close the previous
         // one.
         m_textWriter = textWriter;
      }

      /// <summary>
      /// Write a single line of text to the log file.
      /// </summary>
      public static void WriteLine(String strMessage)
      {
         // Only ObjectDisposedException is swallowed. Other writer exceptions reach the caller,
         // and console and trace output are then skipped for that message.
         try
         {
            // Write to the log file if it was created.
            if (m_textWriter != null)
            {
               // Locking on the writer keeps lines from threads that share it from interleaving.
               lock (m_textWriter)
               {
                  m_textWriter.WriteLine(strMessage);
                  // Flush the stream for maximum stability.
                  m_textWriter.Flush();
               }
            }
         }
         catch (System.ObjectDisposedException)
         {
            // The log writer may already have been disposed by its owner; ignore it.
         }
                  
         // Write to the console.
         if (true == Logger.WriteToConsole)
         {
            lock ((Object)Logger.WriteToConsole)
            {
               Console.WriteLine(strMessage);
            }
         }

         // Write to the trace buffer.
         if (WriteToTrace)
         {
            lock ((Object)WriteToTrace)
            {
               Trace.WriteLine(strMessage);
            }
         }
      }
   }
}
