/*
 * Chooses a small set of representative appearance indexes from search patterns by clustering them
 * on pairwise signature distance. SelectIndexes sorts patterns into plain, cross-camera and
 * hand-drawn ones and collects their deserialized indexes. With fewer than six valid patterns it
 * keeps the drawn ones plus the medoids of a two-cluster split. Otherwise it splits into three
 * clusters and, when their spread exceeds the reference threshold, reruns with extra clusters that
 * are later dropped. ClusterIndexes builds a symmetric distance matrix, and MedoidClustering picks
 * medoids from random or largest-distance-sum starts refined by k-medoids passes, returning list
 * positions with -1 for removed medoids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;
using InteractiveSearch.Common;
using InteractiveSearch.Common.Indexes;
using Timing;

namespace CrossCameraGrouping
{
    public class SearchIndexSelector : IClassificationFactory
    {
        /// <summary>
        /// Items are added to indexes and validPatterns together, so every position that clustering
        /// returns points straight into indexes. In each branch, selected is replaced by a new
        /// list.
        /// </summary>
        public void SelectIndexes(List<IndexatorPattern> patterns,
            ref List<MotionObjectIndex> selected)
        {
            var indexes = new List<MotionObjectIndex>();
            McIndex firstIndex = null;
            
            var validPatterns = new List<IndexatorPattern>();
            var cameraPatterns = new List<IndexatorPattern>(); // кросс-камерные
            var drawnPatterns = new List<IndexatorPattern>(); // созданные вручную
            // Cross-camera patterns are held back for later. Plain patterns whose index
            // deserializes go straight in, and the first of them becomes the reference whose
            // signature gates clustering.
            foreach (var pattern in patterns)
            {
                if (pattern.IsStartedCrossCameraPatterns)
                {
                    if (pattern.IsDrawnManually)
                        drawnPatterns.Add(pattern);
                    else
                        cameraPatterns.Add(pattern);
                    continue;
                }
                var item = pattern.GetDeserializedIndex();
                if (item == null)
                    continue;
                indexes.Add(item);
                if (firstIndex == null)
                {
                    firstIndex = (McIndex) item;
                }
                validPatterns.Add(pattern);
            }

            var hasDrawnPatterns = drawnPatterns.Count > 0;
            // Cross-camera patterns are used when there are at least three, or when none were
            // drawn by hand. For example, 2 cross-camera and 1 drawn gives false, while 2 and 0
            // gives true.
            var useCameraPatterns = cameraPatterns.Count >= 3 || !hasDrawnPatterns;
            
            if (useCameraPatterns)
            {
                foreach (var pattern in cameraPatterns)
                {
                    var item = pattern.GetDeserializedIndex();
                    if (item == null)
                        continue;
                    indexes.Add(item);
                    if (firstIndex == null)
                    {
                        firstIndex = (McIndex) item;
                    }
                    validPatterns.Add(pattern);
                }
            }
            
            // Below six valid patterns, the result is the drawn patterns plus, when cross-camera
            // patterns are in use, the medoids of a two-cluster split.
            if (validPatterns.Count < 6)
            {
                selected = new List<MotionObjectIndex>();

                foreach (var pattern in drawnPatterns)
                {
                    var item = pattern.GetDeserializedIndex();
                    if (item == null)
                        continue;
                    selected.Add(item);
                }
                // The drawn patterns were added just above, so this loop skips those already
                // selected and none appears twice.
                if (cameraPatterns.Count <= 3) // Если кросс-камерных чуть меньше 4, добавим.
                {
                    foreach (var pattern in drawnPatterns)
                    {
                        var item = pattern.GetDeserializedIndex();
                        if (item == null || selected.Contains(item))
                            continue;
                        selected.Add(item);
                    }
                }
                
                if (useCameraPatterns && firstIndex != null)
                {
                    var ids = new List<int>();
                    // Random two-cluster split. With a single index the medoids come back as [0,
                    // 0], so that index is added twice. A reference without a signature leaves ids
                    // empty.
                    ClusterWithReference(firstIndex, indexes, 2, ids);
                    foreach (var id in ids)
                    {
                        // A -1 marks a medoid whose cluster ended up empty.
                        if (id != -1)
                            selected.Add(indexes[id]);
                    }
                }
                
                return;
            }
            // Если паттернов достаточно много, то применим историческую логику.
            
            if(firstIndex == null){ return; } // не должно быть такого.
            
            // From six valid patterns on, the indexes are split into three clusters from random
            // starts, and the returned spread is compared with the reference signature's
            // threshold.
            var centroids = new List<int>();
            if (ClusterWithReference(firstIndex, indexes, 3, centroids) > firstIndex.ObjectIndex.SimilarThreshold)
            {
                // One extra cluster per six patterns, at most ten: 14 patterns give 2, and 90 give
                // 10.
                byte maxKeepIter = (byte) Math.Min(validPatterns.Count / 6, 10); //отсюда 1/6
                // Centroids from the first run are cleared, so only this run's ids are kept.
                centroids.Clear();
                ClusterWithReference(firstIndex, indexes, 3, centroids, maxKeepIter);
            }
                
            selected = new List<MotionObjectIndex>();
            // Medoids removed by the drop step are -1 and are skipped.
            foreach (var centroid in centroids)
            {
                if (centroid != -1)
                    selected.Add(indexes[centroid]);
            }
        }

        /// <summary>
        /// Returns 0 and leaves centroidIds untouched when the reference has no signature;
        /// otherwise returns the spread from ClusterIndexes.
        /// </summary>
        private static double ClusterWithReference(McIndex reference,
            List<MotionObjectIndex> indexes,
            int clusterCount,
            List<int> centroidIds,
            byte extraClusters = 0)
        {
            if (reference.ObjectIndex == null)
                return 0;
            var avgDist = ClusterIndexes(indexes, clusterCount, centroidIds, extraClusters);
            return avgDist;
        }

        /// <summary>
        /// Hands the distance matrix to the random clusterer when extraClusters is 0 and to the
        /// greedy one otherwise. Medoid positions are appended to centroidIds rather than written
        /// over it. The result is RefineMedoids' spread, or 0 when there are no more indexes than
        /// clusters.
        /// </summary>
        public static double ClusterIndexes(List<MotionObjectIndex> indexes,
            int clusterCount, //число клататеров
            List<int> centroidIds, //массив с идентификаторами объектов (с их номерами)
            byte extraClusters)
        {
            IMotionObjectSignature[] signatures = new IMotionObjectSignature[indexes.Count];
            for (int z = 0; z < indexes.Count; z++)
            {
                var mcIndex = (McIndex) indexes[z];
                if (mcIndex.ObjectIndex == null)
                {
                    signatures[z] = null;
                }
                else
                {
                    signatures[z] = mcIndex.ObjectIndex;
                }
            }

            var distances = new double[indexes.Count, indexes.Count]; //таблица объектов. матрица расстояний
            for (int row = 0; row < indexes.Count; row++)
            {
                // A row without a signature uses the first present signature's threshold.
                var threshold = signatures[row]?.SimilarThreshold ?? signatures.FirstOrDefault(s => s != null)?.SimilarThreshold ?? 0;
                distances[row, row] = 0; //на диагоналях0
                for (int col = row + 1; col < indexes.Count; col++) //значения по диагоналям
                {
                    if (signatures[row] == null || signatures[col] == null)
                    {
                        // A pair with a missing signature gets a penalty of threshold times the
                        // index count; with threshold 0.3 and 10 indexes it is 3.0.
                        distances[row, col] = distances[col, row] = threshold * indexes.Count;
                    }
                    else
                    {
                        float dist;
                        // The match flag from Compare is ignored and only the distance is used. A
                        // distance at or above the row's threshold gets the same penalty as a
                        // missing signature.
                        signatures[row].Compare(signatures[col], out dist);
                        if (dist >= threshold)
                        {
                            distances[row, col] = distances[col, row] = threshold * indexes.Count;
                        }
                        else
                        {
                            distances[row, col] = distances[col, row] = dist;
                        }
                    }
                }
            }

            double avgDist;
            int[] centroids;
            // The clusterers get the threshold of the first signature only, which is 0 when the
            // first index has none, unlike the per-row fallback above.
            var defaultThreshold = signatures.FirstOrDefault()?.SimilarThreshold ?? 0;
            if (extraClusters == 0)
                avgDist = MedoidClustering.ClusterMedoidsRandom(indexes.Count, clusterCount, distances, out centroids, defaultThreshold);
            else
                avgDist = MedoidClustering.ClusterMedoidsGreedy(indexes.Count, clusterCount, distances, out centroids, extraClusters, defaultThreshold);
            centroidIds.AddRange(centroids);
            return avgDist;
        }
    }

    internal static class MedoidClustering
    {
        /// <summary>
        /// Each of up to maxIterations passes assigns every point to its nearest live medoid, then
        /// makes each cluster's medoid the member with the smallest distance sum to its fellow
        /// members. Passes stop early once no medoid changes. Afterwards dropCount of the smallest
        /// clusters are removed. The result is the largest point-to-medoid distance of the last
        /// pass, or threshold × count when the smallest remaining cluster has fewer than two
        /// points.
        /// </summary>
        private static double RefineMedoids(int count,
            int clusterCount, double[,]
                distances,
            ref int[] medoids,
            int maxIterations,
            byte dropCount,
            double threshold)
        {
            var clusters = new List<int>[clusterCount];

            for (int c = 0; c < clusterCount; c++)
            {
                clusters[c] = new List<int>();
            }

            var maxDistance = 0.0;
            var minClusterSize = (double) count;
            int smallestCluster = 0;
            for (int iteration = 0; iteration < maxIterations; iteration++)
            {
                maxDistance = 0;
                for (int point = 0; point < count; point++)
                {
                    var nearest = 0;

                    // Assignment starts from medoid 0 and skips only later medoids that are marked
                    // -1.
                    var nearestDist = distances[
                        point,
                        medoids[0]];
                    for (int c = 1; c < clusterCount; c++)
                    {
                        if (medoids[c] == -1)
                            continue;
                        if (distances[point, medoids[c]] < nearestDist)
                        {
                            nearestDist = distances[point, medoids[c]];
                            nearest = c;
                        }
                    }

                    clusters[nearest].Add(point);
                    // maxDistance keeps the worst fit of any point, which is the spread returned
                    // at the end.
                    if (nearestDist > maxDistance)
                    {
                        maxDistance = nearestDist;
                    }
                }

                minClusterSize = count;
                var changed = false;
                for (int cluster = 0; cluster < clusterCount; cluster++)
                {
                    // Ties keep the lower cluster number as the smallest.
                    if (clusters[cluster].Count < minClusterSize)
                    {
                        minClusterSize = clusters[cluster].Count;
                        smallestCluster = cluster;
                    }

                    var bestSum = threshold * (double) count * count + 1;
                    // An empty cluster has no candidate, so best stays -1 and that medoid becomes
                    // -1.
                    var best = -1;
                    for (int candidate = 0; candidate < clusters[cluster].Count; candidate++)
                    {
                        var sum = 0.0;
                        for (int other = 0; other < clusters[cluster].Count; other++)
                        {
                            {
                                sum += distances[clusters[cluster][candidate], clusters[cluster][other]];
                            }
                        }

                        if (sum < bestSum)
                        {
                            best = clusters[cluster][candidate];
                            bestSum = sum;
                        }
                    }

                    if (best != medoids[cluster])
                    {
                        medoids[cluster] = best;
                        changed = true;
                    }
                }

                // Cluster lists are cleared only before another pass, so after a pass with no
                // change they still hold the assignment that the drop step reads.
                if (!changed) //если центроиды не меняются
                {
                    break;
                }
                else
                { //иначе
                    for (int c = 0; c < clusterCount; c++)
                    {
                        clusters[c] = new List<int>();
                    }
                }
            }

            // Each drop marks the smallest cluster as -1 and searches again among the rest. The
            // cluster lists come from the last pass.
            for (byte drop = 0; drop < dropCount; drop++)
            {
                if (smallestCluster == -1)
                    break;
                medoids[smallestCluster] = -1;
                minClusterSize = count;
                smallestCluster = -1;
                for (int c = 0; c < clusterCount; c++)
                {
                    if (medoids[c] >= 0)
                    {
                        if (clusters[c].Count < minClusterSize)
                        {
                            minClusterSize = clusters[c].Count;
                            smallestCluster = c;
                        }
                    }
                }
            }

            // For example, count 10 and threshold 0.3 return 3.0 when a kept cluster has a single
            // member; SelectIndexes compares this value with the reference threshold.
            if (minClusterSize < 2)
            {
                return threshold * count;
            }

            return maxDistance;
        }

        /// <summary>
        /// With no more points than clusters, each point is its own medoid, spare slots hold 0, and
        /// 0 is returned without refining. Otherwise clusterCount distinct points are drawn at
        /// random, so equal inputs can give different medoids.
        /// </summary>
        public static double ClusterMedoidsRandom(int count,
            int clusterCount,
            double[,]
                distances,
            out int[] medoids,
            double threshold)
        {
            medoids = new int[clusterCount];
            if (count <= clusterCount)
            {
                for (int z = 0; z < count; z++)
                {
                    medoids[z] = z;
                }

                for (int c = count; c < clusterCount; c++)
                {
                    medoids[c] = 0;
                }

                return 0;
            }

            var random = new Random();
            var candidates = new List<int>(count);
            for (int point = 0; point < count; point++)
            {
                candidates.Add(point);
            }

            for (int c = 0; c < clusterCount; c++)
            {
                var pick = random.Next(candidates.Count);
                medoids[c] = candidates[pick];
                candidates.RemoveAt(pick);
            }

            return RefineMedoids(count, clusterCount, distances, ref medoids, 100, 0, threshold);
        }

        /// <summary>
        /// Seeds the first extraClusters medoids on the points with the largest distance row sums
        /// and picks the rest at random. It then refines them all, drops extraClusters of the
        /// smallest clusters, and returns only the medoids left.
        /// </summary>
        public static double ClusterMedoidsGreedy(int count,
            int clusterCount,
            double[,]
                distances,
            out int[] medoids,
            byte extraClusters,
            double threshold)
        {
            if (count <= clusterCount + extraClusters)
            {
                medoids = new int[clusterCount];
                for (int point = 0; point < count; point++)
                {
                    medoids[point] = point;
                }

                for (int c = count; c < clusterCount; c++)
                {
                    medoids[c] = 0;
                }

                return 0;
            }

            var initial = new int[clusterCount + extraClusters];

            var random = new Random();
            var candidates = new List<int>(count);
            for (int point = 0; point < count; point++)
            {
                candidates.Add(point);
            }

            for (int e = 0; e < extraClusters; e++)
            {
                // Penalty entries weigh heavily in the row sums, so points far from all others are
                // taken first. A point must beat the current sum strictly, so ties keep the lower
                // number.
                var farthest = 0;
                var farthestSum = 0.0;
                for (int point = 0; point < count; point++)
                {
                    if (candidates.Contains(point))
                    {
                        var sum = 0.0;
                        for (int other = 0; other < count; other++)
                        {
                            sum += distances[point, other];
                        }

                        if (sum > farthestSum)
                        {
                            farthestSum = sum;
                            farthest = point;
                        }
                    }
                }

                initial[e] = farthest;
                candidates.Remove(farthest);
            }

            for (int c = extraClusters; c < clusterCount + extraClusters; c++)
            {
                var pick = random.Next(candidates.Count);
                initial[c] = candidates[pick];
                candidates.RemoveAt(pick);
            }

            // The drop count equals extraClusters, so when every drop succeeds, clusterCount
            // medoids remain.
            var result = RefineMedoids(count, clusterCount + extraClusters, distances, ref initial, 100, extraClusters, threshold);
            var kept = new List<int>();
            for (int c = 0; c < initial.Length; c++)
            {
                // Drops removed medoids (-1).
                if (initial[c] >= 0)
                {
                    kept.Add(initial[c]);
                }
            }

            medoids = kept.ToArray();
            return result;
        }
    }
}
