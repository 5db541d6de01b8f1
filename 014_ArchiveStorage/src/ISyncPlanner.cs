/*
 * Declares a planner that returns a frame queue and also outputs a handle list and a restorer.
 */
namespace ArchiveStorage
{
   using System;
   using System.Collections.Generic;

   internal interface ISyncPlanner
   {
      IFrameQueue Plan(IEventListener listener, out List<IntPtr> handles, out IndexlessFileRestorer restorer);
   }
}
