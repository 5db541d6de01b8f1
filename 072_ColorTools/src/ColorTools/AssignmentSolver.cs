using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ColorTools
{
    /// <summary>
    /// Венгерский алгоритм
    /// </summary>
    public static class AssignmentSolver
    {
        /// <summary>
        /// Решение задачи о назначениях (венгерский алгоритм)
        /// </summary>
        /// <param name="a">Матрица весов (dim = N1 x N2, N1 == N2).
        /// Значения весов в диапазоне [0, double.MaxValue - 1]</param>
        /// <returns>Массив результатов (dim = N), последовательно указывает столбец, приписанный строке</returns>
        public static int[] SolveAssignment(double[,] a)
        {
            // Размерность матрицы весов
            int n = a.GetLength(0);
            // An empty matrix gives an empty result; the loops below assume n is at least 1 and
            // index column 0 freely.
            if (n == 0) return new int[0];
            double[] fu = new double[n];
            double[] fv = new double[n];
            // Результат: столбец, назначенный строке
            int[] yindex = new int[n];
            // Строка, назначенная столбцу
            int[] xindex = new int[n];
            // "Под" путями
            int[] ipred = new int[n];
            // "Пройденные" пути
            int[] z = new int[n];
            // Очередь вершин (индексы вершин)
            int[] q = new int[n];
            // Инициализация
            for (int r = 0; r < n; r++)
            {
                // Row potential starts at the row maximum, so fu[r] + fv[k] >= a[r, k] holds for
                // every cell from the start; this solves for the maximum total weight, which is
                // why MatchPoints negates distances first.
                fu[r] = a[r, 0];
                for (int k = 0; k < n; k++)
                {
                    if (a[r, k] > fu[r])
                        fu[r] = a[r, k];
                }
                fv[r] = 0;
                // -1 marks an unassigned row in yindex and an unassigned column in xindex.
                yindex[r] = xindex[r] = -1;
            }

            // Поиск перестановок
            for (int assigned = 0; assigned < n; )
            {
                // Each pass assigns exactly one more row or lowers the potentials, so an
                // unassigned row always exists while assigned < n.
                int imin = 0;
                // Находим незаколоченную строку
                for (; yindex[imin] != -1; imin++) ;

                for (int i = 0; i < n; i++)
                {
                    // Both arrays are reset for every search; z[row] != -1 marks a visited row,
                    // ipred[col] != -1 marks a visited column and holds the row that reached it.
                    z[i] = ipred[i] = -1;
                }

                // Полученная мин. незаколоченная строка будет подопытным
                z[imin] = imin;
                int zmin = -1;
                q[0] = imin;
                int qCount = 1;
                // Постепенно разбираем очередь пока она не закончится
                while (qCount > 0)
                {
                    // The queue is used as a stack (last in, first out); the search order changes
                    // which optimal matching is found, not its total weight.
                    int line = q[--qCount];
                    for (int i = 0; i < n; i++)
                    {
                        // Разница хороша и столбец свободен -> вершина найдена, цикл не нужен
                        if (Math.Abs(fu[line] + fv[i] - a[line, i]) >= 1e-08) continue;
                        if (ipred[i] != -1) continue;

                        // Если столбец свободен, конец
                        if (xindex[i] == -1)
                        {
                            zmin = i;
                            ipred[zmin] = line;
                            // Setting qCount to 0 ends the while loop once a free column is
                            // reached.
                            qCount = 0;
                            break;
                        }
                        // Если занят, выбираем заколоченную строку
                        ipred[i] = line;
                        // z for the already matched row stores the column through which it was
                        // reached, so the path can be walked back later.
                        z[xindex[i]] = i;
                        // Записываем подобранную строкой пару, строку же ставим в очередь на проверку
                        q[qCount++] = xindex[i];
                    }
                }

                if (zmin != -1)
                {
                    // Walks the augmenting path back from the free column, flipping each edge
                    // until the starting row imin is reached.
                    do
                    {
                        int colindex = ipred[zmin];
                        yindex[colindex] = zmin;
                        xindex[zmin] = colindex;
                        if (colindex == imin)
                            break;
                        zmin = z[colindex];
                    } while (true);
                    assigned++;
                }
                else
                {
                    // No augmenting path: delta is the smallest slack between visited rows and
                    // unvisited columns; it stays double.MaxValue only if every column was
                    // visited, which cannot happen when a free column exists.
                    double delta = double.MaxValue;
                    for (int i = 0; i < n; i++)
                    {
                        if (z[i] == -1) continue;
                        for (int j = 0; j < n; j++)
                        {
                            if (ipred[j] != -1) continue;
                            double t = fu[i] + fv[j] - a[i, j];
                            if (t < delta)
                                delta = t;
                        }
                    }
                    for (int j = 0; j < n; j++)
                    {
                        // z and ipred are indexed by row and column respectively; reusing j for
                        // both works only because the matrix is square.
                        if (z[j] != -1)
                        {
                            fu[j] = fu[j] - delta;
                        }
                        if (ipred[j] != -1)
                        {
                            fv[j] = fv[j] + delta;
                        }
                    }
                }
            }
            return yindex;
        }


        /// <summary>
        /// Посчитать матрицу весов
        /// </summary>
        /// <param name="a">Массив точек 1</param>
        /// <param name="b">Массив точек 2</param>
        /// <returns>Матрица весов</returns>
        public static double[,] ComputeDistanceMatrix(Point[] a, Point[] b)
        {
            // Null or empty inputs are rejected instead of returning an empty matrix.
            if (a == null || b == null || a.Length == 0 || b.Length == 0)
            {
                throw new ArgumentException("Zero number of points");
            }

            int sizeA = a.Length;
            int sizeB = b.Length;

            double[,] weight = new double[sizeA, sizeB];

            for (int i = 0; i < sizeA; i++)
            {
                for (int j = 0; j < sizeB; j++)
                {
                    var vectorAb = b[j] - a[i];
                    // The weight is the Euclidean distance, so it is never negative.
                    weight[i, j] = vectorAb.Length;
                }
            }

            return weight;
        }


        /// <summary>
        /// Преобразование матрицы до квадратной
        /// </summary>
        /// <param name="weight">Матрица весов</param>
        /// <returns>Трансформированная матрица весов</returns>
        public static double[,] ToSquareMatrix(double[,] weight)
        {
            if (weight == null || weight.GetLength(0) == 0 || weight.GetLength(1) == 0)
            {
                throw new ArgumentException("Zero matrix");
            }

            int numRows = weight.GetLength(0);
            int numCols = weight.GetLength(1);

            // A square matrix is returned as is, not copied.
            if (numCols == numRows) return weight;

            int size = Math.Max(numCols, numRows);
            // Padding must be large yet keep sums of size + 1 terms finite; with size 3 each
            // padding cell is double.MaxValue / 4.
            double bigValue = double.MaxValue / (size + 1); // +1 для 100%-го исключения переполнения при подсчете

            var newWeight = new double[size, size];
            for (int i = 0; i < numRows; i++)
                for (int j = 0; j < numCols; j++)
                    newWeight[i, j] = weight[i, j];
            if (size > numRows)
            {
                // Extra rows are added, covering only the original columns; since size > numRows
                // here, numCols == size already.
                for (int j = numRows; j < size; j++)
                {
                    for (int i = 0; i < numCols; i++)
                        newWeight[j, i] = bigValue;
                }
            }
            else
            {
                for (int i = 0; i < numRows; i++)
                {
                    // Extra columns are added when rows outnumber columns.
                    for (int j = numCols; j < size; j++)
                        newWeight[i, j] = bigValue;
                }
            }
            return newWeight;
        }


        /// <summary>
        /// Создать массив с заполнением -1
        /// </summary>
        /// <param name="size">Размер массива</param>
        /// <returns>Массив</returns>
        private static int[] CreateIndexArray(int size)
        {
            var index = new int[size];
            for (int i = 0; i < size; i++)
                index[i] = -1;
            return index;
        }


        /// <summary>
        /// Инверсия матрицы весов
        /// </summary>
        /// <param name="weight">Матрица весов</param>
        /// <returns>Новая матрица весов</returns>
        private static double[,] InvertWeights(double[,] weight)
        {
            int n1 = weight.GetLength(0);
            int n2 = weight.GetLength(1);

            double[,] newWeight = new double[n1, n2];

            // Negating turns "maximise weight" in SolveAssignment into "minimise total distance";
            // padding becomes a large negative, so it is picked only when nothing else is left.
            for (int i = 0; i < n1; i++)
                for (int j = 0; j < n2; j++)
                    newWeight[i, j] = -weight[i, j];

            return newWeight;
        }


        /// <summary>
        /// Для пары точек определяет какая пара элементов ближе всех в двух массивах
        /// </summary>
        /// <param name="points1">Массив точек 1</param>
        /// <param name="points2">Массив точек 2</param>
        /// <returns>Ответ на задачу. Содержит только пары индексов key = индекс из массива 1, value = индекс из массива 2</returns>
        public static int[] MatchPoints(Point[] points1, Point[] points2)
        {
            // Both sets must be non-empty; an empty frame has to be handled by the caller.
            if (points1 == null || points2 == null || points1.Length == 0 || points2.Length == 0)
            {
                throw new ArgumentException("Zero number of points");
            }

            int size1 = points1.Length;
            int size2 = points2.Length;

            int type;

            if (size1 == size2)
            {
                // type 0: equal sizes; 1: fewer points in set 1; 2: fewer points in set 2.
                type = 0;
            }
            else if (size1 < size2)
            {
                type = 1;
            }
            else
            {
                type = 2;
            }

            double[,] weight = null;

            switch (type)
            {
                case 0:
                case 1:
                    weight = ComputeDistanceMatrix(points1, points2);
                    break;
                case 2:
                    // The matrix is built with the smaller set as rows, so the padding always adds
                    // rows.
                    weight = ComputeDistanceMatrix(points2, points1);
                    break;
            }

            // преобразование до квадратной
            weight = ToSquareMatrix(weight);

            // инвертируем матрицу
            weight = InvertWeights(weight);

            // венгерский алгоритм
            var assign = SolveAssignment(weight);

            switch (type)
            {
                case 1:
                    // Type 1: rows past size1 are padding and are dropped; every real row keeps a
                    // real column.
                    Array.Resize(ref assign, size1);
                    break;
                case 2:
                    // инверсия в венгерском алгоритме - ассоциативный массив, поэтому делаем фикс
                    var newAssign = CreateIndexArray(size1);
                    for (int i = 0; i < size2; i++)
                    {
                        // assign[i] for a real set-2 row is always below size1, since padded
                        // columns do not exist in this case.
                        newAssign[assign[i]] = i;
                    }
                    assign = newAssign;
                    break;
            }

            return assign;
        }


        /// <summary>
        /// Получить группы по временной метке
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <param name="objects">Массив объектов</param>
        /// <param name="times">Массив времени</param>
        /// <param name="p">Степень прореживания точек (рекомендуемо около 10)</param>
        /// <returns>Массив групп объектов</returns>
        public static List<List<T>> GroupByTime<T>(List<T> objects, List<DateTime> times, double p)
        {
            if (objects == null || objects.Count == 0)
            {
                throw new ArgumentException("Zero number of objects");
            }

            int numberOfObjects = objects.Count;
            // times is dereferenced without a null check, so null times throws
            // NullReferenceException.
            if (times.Count != numberOfObjects)
            {
                throw new ArgumentException("Inconsistency of the number of objects and times");
            }

            List<List<T>> groups = new List<List<T>>();

            if (numberOfObjects < 3)
            {
                // Fewer than three objects are returned as one group, and that group is the
                // caller's own list, not a copy.
                groups.Add(objects);
                return groups;
            }

            TimeSpan[] diffTime = new TimeSpan[numberOfObjects - 1];
            for (int i = 0; i < numberOfObjects - 1; ++i)
            {
                diffTime[i] = times[i + 1] - times[i];
            }

            var maxDeltaTime = TimeSpan.Zero;
            var minDeltaTImeGreater0 = TimeSpan.Zero;
            // Starts at 0, so every gap, the first one included, takes part in the min/max search.
            for (int i = 0; i < numberOfObjects - 1; ++i)
            {
                if (diffTime[i] <= TimeSpan.Zero) continue;
                // Zero in minDeltaTImeGreater0 means "no positive gap seen yet".
                if (minDeltaTImeGreater0 == TimeSpan.Zero)
                {
                    minDeltaTImeGreater0 = diffTime[i];
                    maxDeltaTime = minDeltaTImeGreater0;
                    continue;
                }
                // The else-if means a new minimum is never also checked as a maximum; this is
                // enough because the first positive gap set both bounds.
                if (diffTime[i] < minDeltaTImeGreater0)
                {
                    minDeltaTImeGreater0 = diffTime[i];
                }
                else if (diffTime[i] > maxDeltaTime)
                {
                    maxDeltaTime = diffTime[i];
                }
            }

            // No positive gap at all: everything is one group.
            if (maxDeltaTime == TimeSpan.Zero)
            {
                groups.Add(objects);
                return groups;
            }
            
            // min / max never exceeds 1, so any p above 1 always makes this branch taken.
            if (minDeltaTImeGreater0.TotalMilliseconds / maxDeltaTime.TotalMilliseconds < p)
            {
                // Threshold for splitting: a gap above (smallest positive gap minus 1 tick) / p ms
                // starts a new group; for example a 100 ms minimum gap with p = 10 gives about 10
                // ms.
                var dt1ms = (minDeltaTImeGreater0 - TimeSpan.FromTicks(1)).TotalMilliseconds / p;
                var groupObjects = new List<T>();
                groupObjects.Add(objects[0]);
                for (int i = 1; i <= numberOfObjects; ++i)
                {
                    // i == numberOfObjects is one step past the end and only closes the last
                    // group.
                    if (i == numberOfObjects || diffTime[i - 1].TotalMilliseconds > dt1ms)
                    {
                        if (groupObjects.Count > 0)
                        {
                            groups.Add(groupObjects);
                        }
                        if (i < numberOfObjects)
                        {
                            groupObjects = new List<T>();
                            groupObjects.Add(objects[i]);
                        }
                    }
                    else
                    {
                        groupObjects.Add(objects[i]);
                    }
                }
            }
            else
            {
                groups.Add(objects);
            }

            return groups;
        }


        /// <summary>
        /// Распределения точек по группам объектов на основании расчетной скорости движения и траекторий
        /// </summary>
        /// <typeparam name="T">Тип объектом</typeparam>
        /// <param name="objectGroups">Группы объектов</param>
        /// <param name="pointGroups">Группы точек (должны соответствовать группам объектов)</param>
        /// <param name="times">Время групп</param>
        /// <param name="p">Степень прореживания точек (рекомендуемо 100)</param>
        /// <returns>Итоговый массив групп объектов</returns>
        public static List<List<T>> DistributeByTrajectories<T>(List<List<T>> objectGroups, List<List<Point>> pointGroups, List<DateTime> times, double p)
        {
            // No null or empty check: an empty objectGroups throws on objectGroups[0] below.
            int numberOfGroups = objectGroups.Count;
            if (pointGroups.Count != numberOfGroups)
            {
                throw new Exception("Mind of the number of groups of objects and points");
            }

            var currentGroupObjects = new List<List<T>>();
            
            // Every object in the first group starts a chain of its own, with velocity sum 0.
            var c0 = objectGroups[0].Count;
            var currentIndexes = new int[c0];
            var currentVelocities = new List<double>(new double[c0]);
            for (int i = 0; i < c0; ++i)
            {
                var obj = new List<T>();
                obj.Add(objectGroups[0][i]);
                currentGroupObjects.Add(obj);
                currentIndexes[i] = i;
            }

            var prevGroupPoints = new List<Point>();
            var prevIndexes = new List<int>();
            
            for (int k = 1; k < numberOfGroups; ++k)
            {
                if (objectGroups[k].Count != pointGroups[k].Count)
                {
                    throw new Exception("Mind of the number of objects and points in the group" + k.ToString());
                }

                // The points of the previous frame are matched; points rejected in the last step
                // are added after them so they can be matched again.
                var currentGroupPoints = pointGroups[k - 1].ToArray();
                var nextGroupPoints = pointGroups[k].ToArray();
                var nextGroupObjects = objectGroups[k].ToArray();

                if (prevGroupPoints.Count > 0)
                {
                    var old_size = currentGroupPoints.Length;
                    var new_size = prevGroupPoints.Count;

                    Array.Resize(ref currentGroupPoints, old_size + new_size);
                    // currentIndexes grows in step with currentGroupPoints, so position i always
                    // maps to a chain index.
                    Array.Resize(ref currentIndexes, old_size + new_size);
                    for (int i = 0; i < new_size; ++i)
                    {
                        currentGroupPoints[old_size + i] = prevGroupPoints[i];
                        currentIndexes[old_size + i] = prevIndexes[i];
                    }
                    prevGroupPoints.Clear();
                    prevIndexes.Clear();
                }

                var fromSize = currentGroupPoints.Length;
                var toSize = nextGroupPoints.Length;

                // Венгерский алгоритм
                var assign = MatchPoints(currentGroupPoints, nextGroupPoints);  // ассоциативный массив, index содержит линк к nextGroupPoints

                var newAssign = CreateIndexArray(toSize);
                var newIndexes = CreateIndexArray(toSize);

                // times must have one entry per group and strictly increase; zero or negative gaps
                // throw.
                double deltaTimeSeconds = (times[k] - times[k - 1]).TotalSeconds;
                if (deltaTimeSeconds <= 0d)
                    throw new Exception("Invalid time difference value for group" + k.ToString());

                for (int i = 0; i < fromSize; ++i)
                {
                    int assignIndex = assign[i];
                    if (assignIndex < 0)        // -1 в массиве назначений - назначение не удалось
                        continue;               // действий не предпринимаем

                    // при прохождении успешного назначения
                    int index = currentIndexes[i];
                    // When the previous frame is larger, assign holds -1 for unmatched points and
                    // those are skipped above.
                    var vectorNAssign = nextGroupPoints[assignIndex] - currentGroupPoints[i];

                    double currentVelocity = vectorNAssign.Length / deltaTimeSeconds;

                    double groupVelocity = currentVelocities[index];
                    int groupCount = currentGroupObjects[index].Count;
                    // currentVelocities holds a sum of speeds; dividing by count - 1 (the number
                    // of steps) gives the mean. A chain with a zero mean is never split.
                    if (groupVelocity != 0 && groupCount > 1)
                    {
                        groupVelocity /= groupCount - 1;
                        // A jump p times faster than the chain's mean speed is treated as a
                        // different object; the point is kept for the next step and the next
                        // object starts a new chain.
                        if (currentVelocity / groupVelocity >= p)
                        {
                            // назначение является рассыпающимся
                            prevGroupPoints.Add(currentGroupPoints[i]);
                            prevIndexes.Add(index);
                            continue;
                        }
                    }

                    currentGroupObjects[index].Add(nextGroupObjects[assignIndex]);
                    currentVelocities[index] += currentVelocity;
                    
                    // array of mapping next group objects to current group objects (NxM)
                    newAssign[assignIndex] = i;

                    // array of next group indexes
                    newIndexes[assignIndex] = index;

                }

                for (int i = 0; i < toSize; ++i)
                {
                    // Next-frame objects left unmatched or rejected start new chains with zero
                    // velocity.
                    if (newAssign[i] < 0)
                    {
                        // создаем новую группу объектов
                        int newIndex = currentGroupObjects.Count;

                        // add new list 
                        currentGroupObjects.Add(new List<T>());

                        // add new value 
                        currentVelocities.Add(0f);

                        // распределение объектов по соответствующим группам
                        currentGroupObjects[newIndex].Add(nextGroupObjects[i]);

                        // записываем индекс в соответствующую ячейку
                        newIndexes[i] = newIndex;
                    }
                }

                // массив индексов для использования в следующих группах
                currentIndexes = newIndexes;
            }
            
            // Chains are ordered by creation, the first-frame objects first.
            return currentGroupObjects;
        }
    }
}
