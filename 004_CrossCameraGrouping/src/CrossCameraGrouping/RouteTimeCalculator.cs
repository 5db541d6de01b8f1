/*
 * Estimates when an object seen on some cameras can reach the other cameras, using floor-plan
 * geometry. Initialize must run first: it numbers every distinct channel and builds a symmetric
 * graph of all cameras followed by the link points of all plans. It then runs all-pairs shortest
 * paths on that graph and keeps only the camera-to-camera block in _transferMatrix.
 * GetArrivalTimes and GetTravelTimes read that block, treating each entry as seconds and any value
 * of 10000000 or more as unreachable. The channel map and the matrix are shared state rebuilt by
 * Initialize.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;

using Timing;

namespace CrossCameraGrouping
{
    internal class RouteTimeCalculator : Timing.IDetectionFactory
    {
        private bool _isNetworkReady;

        /// <summary>
        /// Соответсвие каждому каналу номера в матрице трансферов
        /// </summary>
        private SortedList<Guid, int> _channelsIndices;

        /// <summary>
        /// Node count of the combined camera-and-link matrix. CreateTransferMatrix sets it and
        /// FloydWarshall relies on it, so the two must run in that order.
        /// </summary>
        private int _transferMatrixSize;

        /// <summary>
        /// Матрица трансферов между камерами, хранятся средние времена обхода
        /// </summary>
        private double[,] _transferMatrix;

        /// <summary>
        /// Relaxes every pair through each intermediate node k in turn. Only the upper triangle j
        /// &gt; i is visited, and each improvement is written to both halves, which keeps the
        /// matrix symmetric. The diagonal stays 0 and unreachable pairs keep the sentinel; e.g. i–k
        /// = 20 and k–j = 30 replace an i–j of 10000000 with 50.
        /// </summary>
        private void FloydWarshall(double[,] matrix)
        {
            for (int n = _transferMatrixSize, k = 0; k < n; k++)
            {
                for (int i = 0; i < n; i++)
                {
                    var dik = matrix[i, k];
                    for (int j = i + 1; j < n; j++)
                    {
                        var dist = dik + matrix[k, j];
                        if (dist < matrix[i, j])
                        {
                            matrix[j, i] = matrix[i, j] = dist;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigns indices 0, 1, 2, ... to channels in the order they first appear across plans and
        /// cameras. A channel listed again, in the same plan or a later one, keeps its first index.
        /// The capacity also counts duplicates, so it may exceed the final count.
        /// </summary>
        private void MakeChannelsEnumerating(List<Plan> config)
        {
            if (config == null)
                return;
            int num = 0;
            config.ForEach(pl => num += pl.cameras.Count);
            _channelsIndices = new SortedList<Guid, int>(num);
            num = 0;
            foreach (var plan in config)
            {
                foreach (var c in plan.cameras)
                {
                    if (!_channelsIndices.ContainsKey(c.channel_id))
                        _channelsIndices.Add(c.channel_id, num++);
                }
            }
        }

        /// <summary>
        /// Формирование начальной мартицы трансферов
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private double[,] CreateTransferMatrix(List<Plan> config)
        {
            // Per-camera flags for the current plan; the array grows when a plan has more cameras
            // and is reused otherwise, and entries past the current camera count are never read.
            var includedChannels = new bool[1];

            var cNum = _channelsIndices.Count;
            var lNum = 0;
            foreach (var plan in config)
                lNum += plan.coord_links.Count;
            // Nodes 0..cNum-1 are channels and nodes cNum..n-1 are the link points of all plans in
            // config order; e.g. 4 channels and plans with 2 and 3 links give n = 9, with the
            // second plan's links at 6..8.
            int n = cNum + lNum;
            _transferMatrixSize = n;

            var m = new double[n, n];

            // Large finite value that marks a missing edge; Predict compares against the same
            // number, and the diagonal is left at 0.
            const double DoubleMaxValue = 10000000d;
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                    m[j, i] = m[i, j] = DoubleMaxValue;

            int curChIndex = 0, curLnkIndex = cNum;

            foreach (var plan in config)
            {
                var scale = plan.ScaleFactor * 0.25;    // 1 метр == 0.25 пикселя

                var cameras = plan.cameras;             // камеры текущего плана
                if (cameras.Count > includedChannels.Length)
                {
                    includedChannels = new bool[cameras.Count];
                }
                int channelOfCurPlan = curChIndex;
                // A camera is included only if its channel index is the next consecutive one for
                // this plan. Because MakeChannelsEnumerating walked the same order, this holds
                // exactly for the first occurrence of each channel, so each channel node is filled
                // from one plan only.
                for (var ci = 0; ci < cameras.Count; ci++)
                {
                    if (_channelsIndices.TryGetValue(cameras[ci].channel_id, out var correspondingPos)
                        && correspondingPos == channelOfCurPlan)
                    {
                        includedChannels[ci] = true;
                        ++channelOfCurPlan;
                    }
                    else
                    {
                        includedChannels[ci] = false;
                    }
                }

                var links = plan.coord_links;           // линки текущего плана
                channelOfCurPlan = curChIndex;

                // расстояния между камерами нашего плана
                for (var i = 0; i < cameras.Count; i++)
                {
                    if (!includedChannels[i])
                        continue;

                    var a = cameras[i].abscissa;
                    var c = cameras[i].ordinata;

                    // Included cameras have consecutive channel indices, so the partner's node is
                    // counted forward from channelOfCurPlan + 1 rather than looked up.
                    var lnkIndex = channelOfCurPlan + 1;
                    for (var j = i + 1; j < cameras.Count; j++)
                    {
                        if (!includedChannels[j])
                            continue;

                        var b = cameras[j].abscissa - a;
                        var d = cameras[j].ordinata - c;

                        // Edge length is the straight-line distance in plan coordinates times the
                        // plan's scale.
                        m[lnkIndex, channelOfCurPlan] = m[channelOfCurPlan, lnkIndex] =
                            Math.Sqrt(b * b + d * d) * scale;
                        ++lnkIndex;
                    }

                    ++channelOfCurPlan;
                }

                // This plan's links occupy nodes curLnkIndex..nextLnkIndex-1.
                var nextLnkIndex = curLnkIndex + links.Count;

                // расстояния между линками нашего глана
                for (int i = curLnkIndex; i < nextLnkIndex; i++)
                {
                    var a = links[i - curLnkIndex].abscissa;
                    var c = links[i - curLnkIndex].ordinata;
                    Guid targetPlanId = links[i - curLnkIndex].target_plan;
                    // Finds the node of the link this one points to. The scan walks only plans
                    // before the current one, adding their link counts, so a cross-plan edge is
                    // set when the later of the two plans is processed. E.g. with cNum = 4 and a
                    // first plan of 2 links, link 1 of the second plan is node 4 + 2 + 1 = 7.
                    var targetChIndex = cNum;
                    foreach (var item in config)
                    {
                        if (item.Id == plan.Id)
                            break;
                        if (item.Id == targetPlanId)
                        {
                            for (int j = 0; j < item.coord_links.Count; j++)
                            {
                                if (item.coord_links[j].id == links[i - curLnkIndex].id2)
                                {
                                    targetChIndex += j;
                                    // The stored link distance is multiplied by 60 instead of by
                                    // the plan scale; an id2 with no match in the target plan
                                    // leaves the edge at the sentinel.
                                    m[targetChIndex, i] = m[i, targetChIndex] = links[i - curLnkIndex].distance * 60;
                                    break;
                                }
                            }
                            break;
                        }
                        targetChIndex += item.coord_links.Count;
                    }

                    // Links of the same plan are joined pairwise by their scaled straight-line
                    // distance.
                    for (int j = i + 1; j < nextLnkIndex; j++)
                    {
                        var b = links[j - curLnkIndex].abscissa - a;
                        var d = links[j - curLnkIndex].ordinata - c;

                        m[j, i] = m[i, j] = Math.Sqrt(b * b + d * d) * scale;
                    }

                    // расстояния между линками и камерами нашего плана
                    int cci = curChIndex;
                    // cci walks the channel indices of the included cameras in step, restarting
                    // from this plan's first channel for every link.
                    for (int ci = 0; ci < cameras.Count; ci++)
                    {
                        if (!includedChannels[ci])
                            continue;
                        var b = cameras[ci].abscissa - a;
                        var d = cameras[ci].ordinata - c;
                        m[i, cci] = m[cci, i] = Math.Sqrt(b * b + d * d) * scale;
                        ++cci;
                    }
                }

                curLnkIndex = nextLnkIndex;
                curChIndex = channelOfCurPlan; // равно количеству включенных в список индексированных камер 
            }
            return m;
        }

        /// <summary>
        /// Получение конечной матрицы трансферов для отдельных камер из общей матрицы трансферов для камер и линков 
        /// </summary>
        /// <returns></returns>
        private double[,] CreateSeparateTransferMatrix(double[,] matrix)
        {
            // Channels were placed first, so the camera-to-camera shortest paths form the top-left
            // channelsNum block; only the upper triangle is copied and mirrored, and the diagonal
            // stays 0.
            var channelsNum = _channelsIndices.Count;
            var m = new double[channelsNum, channelsNum];
            for (int i = 0; i < channelsNum; i++)
                for (int j = i + 1; j < channelsNum; j++)
                {
                    m[j, i] = m[i, j] = matrix[i, j];
                }
            return m;
        }
        
        /// <summary>
        /// Подготовка данных для работы
        /// </summary>
        /// <param name="config"></param>
        public void Initialize(List<Plan> config)
        {
            // Order matters: channel numbering feeds CreateTransferMatrix, which sets the size
            // FloydWarshall uses, and the copy must follow the path search. With a null config
            // only an empty channel map is made, so later lookups find no channels and never read
            // the matrix.
            if (config != null)
            {
                MakeChannelsEnumerating(config);
                var transferMatrix = CreateTransferMatrix(config);
                FloydWarshall(transferMatrix);
                _transferMatrix = CreateSeparateTransferMatrix(transferMatrix);
            }
            else
                _channelsIndices = new SortedList<Guid, int>();
            _isNetworkReady = true;
        }

        /// <summary>
        /// Построение SortedList меток времени для камер по данным:
        /// the time at which movement toward a given camera was recorded
        /// </summary>
        private SortedList<Guid, DateTime> Predict(SortedList<Guid, DateTime> t0)
        {
            // For every channel, keeps the earliest observed time plus transfer seconds over all
            // observed channels with a path to it. An observed channel reaches itself at its own
            // time because the diagonal is 0. E.g. A seen at t and B at t+10 s, with A→C 30 s and
            // B→C 15 s, give C at t+25 s.
            SortedList<Guid, DateTime> res = new SortedList<Guid, DateTime>(_channelsIndices.Count + t0.Count);
            DateTime[] tmax = new DateTime[_channelsIndices.Count];
            for (int j = 0; j < _channelsIndices.Count; j++)
            {
                tmax[j] = DateTime.MaxValue;
            }

            foreach (var channelId in t0.Keys)
            {
                if (_channelsIndices.TryGetValue(channelId, out int pos1))
                {
                    for (int j = 0; j < _channelsIndices.Count; j++)
                    {
                        // tmax is indexed by key position j, while the matrix uses the channel's
                        // assigned index pos2.
                        var pos2 = _channelsIndices.Values[j];
                        var tm = _transferMatrix[pos2, pos1];
                        // Pairs still at the missing-edge sentinel are skipped.
                        if (tm < 10000000d)
                        {
                            var tt = t0[channelId].AddSeconds(tm);
                            if (tmax[j] > tt)
                                tmax[j] = tt;
                        }
                    }
                }
                else
                {
                    // Channels not in the map are copied to the result unchanged.
                    res.Add(channelId, t0[channelId]);
                }
            }
            for (int j = 0; j < _channelsIndices.Count; j++)
            {
                // Channels with no reachable observation stay at MaxValue and are left out.
                if (tmax[j] < DateTime.MaxValue)
                    res.Add(_channelsIndices.Keys[j], tmax[j]);
            }
            return res;
        }

        /// <summary>
        /// Создание SortedList соответсвия камера - архив обхода до нужного канала
        /// </summary>
        /// <param name="fromChannelId"></param>
        /// <returns></returns>
        private SortedList<Guid, TimeSpan> RouteArchives(Guid fromChannelId)
        {
            // Maps every known channel to the shortest travel time from it to fromChannelId, with
            // 0 for fromChannelId itself; an unknown fromChannelId gives an empty list.
            // Unreachable channels get the sentinel, 10000000 seconds or about 115.7 days, which
            // is still below the 1000-day start value.
            SortedList<Guid, TimeSpan> res = new SortedList<Guid, TimeSpan>(_channelsIndices.Count);
            TimeSpan[] arDur = new TimeSpan[_channelsIndices.Count];

            for (int j = 0; j < _channelsIndices.Count; j++)
            {
                arDur[j] = new TimeSpan(1000, 0, 0, 0);
            }

            var from = -1;
            // для пердсказанного времени в камере-инициаторе архив можно брать сразу (время обхода равно 0)
            if (_channelsIndices.TryGetValue(fromChannelId, out from))
            {
                for (int j = 0; j < _channelsIndices.Count; j++)
                {
                    // arDur is indexed by the channel's matrix index, and the final loop reads it
                    // back the same way.
                    var pos1 = _channelsIndices.Values[j];
                    if (pos1 != from)
                    {
                        var dur = System.TimeSpan.FromSeconds(_transferMatrix[pos1, from]);
                        if (dur < arDur[pos1])
                        {
                            arDur[pos1] = dur;
                        }
                    }
                    else
                        arDur[pos1] = new TimeSpan(0);
                }
                for (int k = 0; k < _channelsIndices.Count; k++)
                    res.Add(_channelsIndices.Keys[k], arDur[_channelsIndices.Values[k]]);
            }
            return res;
        }

        public SortedList<Guid, DateTime> GetArrivalTimes(List<Tuple<Guid, DateTime>> idAndTimes)
        {
            // Collapses repeated channels to their latest time before predicting, e.g. (A, t) and
            // (A, t+5 s) leave A at t+5 s. Remove comes before Add because SortedList.Add throws
            // on an existing key.
            SortedList<Guid, DateTime> t0 = new SortedList<Guid, DateTime>(idAndTimes.Count);
            foreach (var p in idAndTimes)
            {
                var chId = p.Item1;
                var chTime = p.Item2;
                if (t0.TryGetValue(chId, out var val))
                {
                    if (chTime > val)
                    {
                        t0.Remove(chId);
                        t0.Add(chId, chTime);
                    }
                }
                else
                    t0.Add(chId, chTime);
            }
            return Predict(t0);
        }

        public SortedList<Guid, TimeSpan> GetTravelTimes(Guid fromChannelId, DateTime dt)
        {
            return RouteArchives(fromChannelId);
        }
    }
}
