/*
 * Declares a lookup that takes time ranges, a time and a tolerance, and reports a range through an
 * out parameter.
 */
namespace ArchiveStorage
{
   using System;
   using System.Collections.Generic;

   internal interface IPeriodMatcher
   {
      bool FindSlot(List<ITimeRange> ranges, DateTime time, double tolerance, out ITimeRange slot);
   }
}
