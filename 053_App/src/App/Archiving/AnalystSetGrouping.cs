/*
 * Holds fixed tables of analyst id groups and picks, from one table, the groups whose ids are all
 * among the available analysts. Callers get a table through one of the Get...Table methods and
 * pass it to SelectCoveringSets along with the available ids. In combine mode every qualifying
 * group is merged into one set. Otherwise a qualifying group is merged into an overlapping result
 * group only when every pair of ids in the merged group appears together in some entry of that
 * same table, and result groups the merge swallows are dropped. The tables are static arrays
 * shared by all callers.
 */
namespace App.Archiving {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    public static class AnalystSetGrouping {
        /// <summary>
        /// Each entry holds two ids. When this table is passed to SelectCoveringSets, it decides
        /// which groups can be picked. Through AddUniqueAnalystSet it also decides which ids may
        /// end up together in one merged group, since the pair check searches the same table.
        /// </summary>
        private static readonly HashSet<Guid>[] BaseSets = {
            new HashSet<Guid> {
                new Guid("87206A47-7423-4060-B4EC-A9EFC518EA78"),
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("35FC4843-AE5F-4954-8C38-B899224ED576")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("4DB4D1D7-1F67-440F-9ED2-182C78184105")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("EDF48EE0-55B0-75C0-93A0-98E739AA6124")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444")
            },
            new HashSet<Guid> {
                new Guid("87206A47-7423-4060-B4EC-A9EFC518EA78"),
                new Guid("9B4CFCBB-8144-4F27-865D-D5DFAA8C44F9")
            },
            new HashSet<Guid> {
                new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D"),
                new Guid("19E81851-F745-4F71-AE70-1D4B7BC3900B")
            },
            new HashSet<Guid> {
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"),
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240")
            },
            new HashSet<Guid> {
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"),
                new Guid("19E81851-F745-4F71-AE70-1D4B7BC3900B")
            },
            new HashSet<Guid> {
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"),
                new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9")
            },
            new HashSet<Guid> {
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"),
                new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31")
            },
            new HashSet<Guid> {
                new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B"),
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240")
            },
            new HashSet<Guid> {
                new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B"),
                new Guid("19E81851-F745-4F71-AE70-1D4B7BC3900B")
            },
            new HashSet<Guid> {
                new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B"),
                new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31")
            },
            new HashSet<Guid> {
                new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B"),
                new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9")
            },
            new HashSet<Guid> {
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"),
                new Guid("19E81851-F745-4F71-AE70-1D4B7BC3900B")
            },
            new HashSet<Guid> {
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"),
                new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31")
            },
            new HashSet<Guid> {
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"),
                new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9")
            },
            new HashSet<Guid> {
                new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31"),
                new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("9B4CFCBB-8144-4F27-865D-D5DFAA8C44F9")
            }
        };
        /// <summary>
        /// Has the same two-id shape as BaseSets but a different choice of pairs. When this table
        /// is passed in, it is also the table the pair check searches, so merges follow these pairs
        /// and not the ones in BaseSets.
        /// </summary>
        private static readonly HashSet<Guid>[] AltSets = {
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("19E81851-F745-4F71-AE70-1D4B7BC3900B")
            },
            new HashSet<Guid> {
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"),
                new Guid("65051ABD-6493-4078-A187-628A1E04FCEF")
            },
            new HashSet<Guid> {
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"),
                new Guid("65051ABD-6493-4078-A187-628A1E04FCEF")
            },
            new HashSet<Guid> {
                new Guid("35FC4843-AE5F-4954-8C38-B899224ED576"),
                new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31")
            },
            new HashSet<Guid> {
                new Guid("35FC4843-AE5F-4954-8C38-B899224ED576"),
                new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("C1E048A3-362B-4902-B588-51EA50A4B497")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("65051ABD-6493-4078-A187-628A1E04FCEF")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("57EA4B56-559B-4AB7-B8A7-80EB116BF56D")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("AC4507D5-3F91-43B2-BD43-7832E7A984AD")
            },
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2"),
                new Guid("F41B3543-2738-4D8B-9FCE-E2399A7E9220")
            },
            new HashSet<Guid> {
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"),
                new Guid("57EA4B56-559B-4AB7-B8A7-80EB116BF56D")
            },
            new HashSet<Guid> {
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"),
                new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C")
            },
            new HashSet<Guid> {
                new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B"),
                new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C")
            },
            new HashSet<Guid> {
                new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B"),
                new Guid("57EA4B56-559B-4AB7-B8A7-80EB116BF56D")
            },
            new HashSet<Guid> {
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"),
                new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C")
            },
            new HashSet<Guid> {
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"),
                new Guid("57EA4B56-559B-4AB7-B8A7-80EB116BF56D")
            },
            new HashSet<Guid> {
                new Guid("57EA4B56-559B-4AB7-B8A7-80EB116BF56D"),
                new Guid("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444")
            }
        };
        /// <summary>
        /// Each entry holds one id, so an entry is picked whenever that id is available. In
        /// non-combine mode the two distinct singletons never overlap, so each picked entry stays
        /// its own group.
        /// </summary>
        private static readonly HashSet<Guid>[] ShortSets = {
            new HashSet<Guid> {
                new Guid("A20F7DEA-F95E-4259-854D-85A2CC3D63D2")
            },
            new HashSet<Guid> {
                new Guid("9B4CFCBB-8144-4F27-865D-D5DFAA8C44F9")
            }
        };
        /// <summary>
        /// Every entry holds one id and no id repeats. With combine false, each available id found
        /// here comes back as its own group; with combine true, they all come back as one set.
        /// </summary>
        private static readonly HashSet<Guid>[] SingletonSets = {
            new HashSet<Guid> {
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240")
            },
            new HashSet<Guid> {
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613")
            },
            new HashSet<Guid> {
                new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B")
            },
            new HashSet<Guid> {
                new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9")
            },
            new HashSet<Guid> {
                new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31")
            },
            new HashSet<Guid> {
                new Guid("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0")
            },
            new HashSet<Guid> {
                new Guid("37EA4B56-949B-4AB7-B8A7-80EB116BF56D")
            },
            new HashSet<Guid> {
                new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C")
            },
            new HashSet<Guid> {
                new Guid("19E81851-F745-4F71-AE70-1D4B7BC3900B")
            },
            new HashSet<Guid> {
                new Guid("65051ABD-6493-4078-A187-628A1E04FCEF")
            },
            new HashSet<Guid> {
                new Guid("35FC4843-AE5F-4954-8C38-B899224ED576")
            },
            new HashSet<Guid> {
                new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124")
            },
            new HashSet<Guid> {
                new Guid("EDF48EE0-55B0-75C0-93A0-98E739AA6124")
            },
            new HashSet<Guid> {
                new Guid("C1E048A3-362B-4902-B588-51EA50A4B497")
            },
            new HashSet<Guid> {
                new Guid("87206A47-7423-4060-B4EC-A9EFC518EA78")
            },
            new HashSet<Guid> {
                new Guid("F41B3543-2738-4D8B-9FCE-E2399A7E9220")
            },
            new HashSet<Guid> {
                new Guid("4DB4D1D7-1F67-440F-9ED2-182C78184105")
            },
            new HashSet<Guid> {
                new Guid("AC4507D5-3F91-43B2-BD43-7832E7A984AD")
            },
            new HashSet<Guid> {
                new Guid("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444")
            },
            new HashSet<Guid> {
                new Guid("57EA4B56-559B-4AB7-B8A7-80EB116BF56D")
            },
            new HashSet<Guid> {
                new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D")
            }
        };
        /// <summary>
        /// Two one-id groups, picked under the same rules as the other singleton tables.
        /// </summary>
        private static readonly HashSet<Guid>[] MinimalSets = {
            new HashSet<Guid> {
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613")
            },
            new HashSet<Guid> {
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240")
            }
        };
        /// <summary>
        /// Returns the shared static array itself, not a copy, so any change a caller makes to it
        /// or to its sets is seen by every later caller; the other getters below do the same for
        /// their tables.
        /// </summary>
        public static HashSet<Guid>[] GetBaseSetTable() {
            return BaseSets;
        }
        public static HashSet<Guid>[] GetAltSetTable() {
            return AltSets;
        }
        public static HashSet<Guid>[] GetShortSetTable() {
            return ShortSets;
        }
        public static HashSet<Guid>[] GetSingletonSetTable() {
            return SingletonSets;
        }
        public static HashSet<Guid>[] GetMinimalSetTable() {
            return MinimalSets;
        }
        /// <summary>
        /// Runs List.Contains on availableAnalysts for each id of each table entry, so the cost
        /// grows with table size times list length. Returns an empty list when no entry qualifies
        /// or the table is empty. Merges are greedy and follow table order, so reordering a table
        /// can change the grouping that comes out.
        /// </summary>
        public static List<HashSet<Guid>> SelectCoveringSets(List<Guid> availableAnalysts, HashSet<Guid>[] allInteroperabilities, bool combine) {
            List<HashSet<Guid>> result = new List<HashSet<Guid>>();
            foreach (HashSet<Guid> interoperabilitySet in allInteroperabilities) {
                // An entry qualifies only if all of its ids are available; one missing id skips
                // the whole entry, and duplicate ids in availableAnalysts make no difference.
                if (interoperabilitySet.All(availableAnalysts.Contains)) {
                    if (combine) {
                        // In combine mode the list holds at most one set, so its first element is
                        // the running union of everything picked so far.
                        HashSet<Guid> existingSet = result.FirstOrDefault();
                        if (existingSet == null) {
                            // A copy is stored so that later UnionWith calls grow the copy without
                            // altering the static table entry. Example: qualifying entries {a,b}
                            // and then {b,c} yield the single set {a,b,c}.
                            result.Add(new HashSet<Guid>(interoperabilitySet));
                        } else {
                            existingSet.UnionWith(interoperabilitySet);
                        }
                    } else {
                        // When no merge happens, the table entry itself is added, not a copy.
                        // AddUniqueAnalystSet only swaps sets in and out of the list and never
                        // modifies them, so the table entries stay unchanged.
                        if (!AddUniqueAnalystSet(interoperabilitySet, ref result, allInteroperabilities)) {
                            result.Add(interoperabilitySet);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Tries to fold analystSet into the first existing group that shares an id with it.
        /// Returns true after replacing that group, and any groups the union contains, with the
        /// union. Returns false when no overlapping group passes the pair check, and the caller
        /// then adds analystSet alone. Edits the list in place.
        /// </summary>
        private static bool AddUniqueAnalystSet(HashSet<Guid> analystSet, ref List<HashSet<Guid>> analystSets, HashSet<Guid>[] allInteroperabilitySets) {
            // The query is lazy, so the loop reads analystSets live. The method returns straight
            // after changing the list, so enumeration never resumes over a changed list, which
            // would throw.
            IEnumerable<HashSet<Guid>> potentialMatches = analystSets.Where(existingSet => existingSet.Overlaps(analystSet));
            foreach (HashSet<Guid> matchSet in potentialMatches) {
                // Every other group in the list, compared by reference so that only matchSet
                // itself is left out.
                IEnumerable<HashSet<Guid>> allPotentialMatchSets = from existingSet in analystSets
                                                                   where !ReferenceEquals(existingSet, matchSet)
                                                                   select existingSet;
                HashSet<Guid> joinedSet = new HashSet<Guid>(matchSet);
                joinedSet.UnionWith(analystSet);
                // Every pair of distinct ids in the union must appear together in at least one
                // table entry, and each pair is checked in both directions. Example: group {a,b}
                // plus new {b,c} join only if some entry contains both a and c; a one-id union
                // passes vacuously. One-id entries can never satisfy a two-id superset test, so
                // they never support a pair.
                if (joinedSet.All(analystId1 => joinedSet
                    .Where(analystId2 => analystId2 != analystId1)
                    .All(analystId2 => allInteroperabilitySets
                    .Any(interoperabilitySet => interoperabilitySet.IsSupersetOf(
                        new HashSet<Guid> { analystId1, analystId2 }))))) {
                    // Other groups already contained in the union, including ones equal to it, are
                    // removed so that no result group sits inside another. ToList materializes
                    // them before the list is edited.
                    var duplicateSets = allPotentialMatchSets
                        .Where(joinedSet.IsSupersetOf)
                        .ToList();
                    analystSets.RemoveAll(duplicateSets.Contains);
                    // HashSet does not override Equals, so List.Remove drops exactly this group
                    // object.
                    analystSets.Remove(matchSet);
                    // The union goes to the end of the list, where later entries can overlap it
                    // and merge into it again.
                    analystSets.Add(joinedSet);
                    return true;
                }
            }
            return false;
        }
    }
}
