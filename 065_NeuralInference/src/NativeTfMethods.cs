using System;

namespace NeuralInference {
    /// <summary>
    /// Entry points of the ModelWrappersTF library, all using Cdecl. Every returned pointer refers
    /// to native memory that must go back through the matching Dispose function of this library,
    /// never through managed code or the TRT library. A handle from CreateModel is released with
    /// DisposeModel, and a handle from CreateDeviceListProcessor is released with
    /// DisposeDeviceListProcessor. Structs passed by value are copied for the call, but any
    /// pointers inside them must stay pinned until the call returns.
    /// </summary>
    internal static unsafe partial class NativeTfMethods {
        /// <summary>Освобождает ресурсы, выделенные для экземпляра <see cref="BoxDetectionResult"/>.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "DisposeBoxDetectionResult", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void DisposeBoxDetectionResult(BoxDetectionResult* result);

        /// <summary>Освобождает ресурсы, выделенные для экземпляра <see cref="FloatVectorResult"/>.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "DisposeFloatVector", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void DisposeFloatVector(FloatVectorResult* result);

        /// <summary>Освобождает ресурсы, выделенные для экземпляра <see cref="NativeHandlePair"/>.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "DisposeProcessResult", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void DisposeProcessResult(NativeHandlePair* result);

        /// <summary>Освобождает ресурсы, выделенные для экземпляра <see cref="NativeHandlePair"/>.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "DisposeModelProcessResult", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void DisposeModelProcessResult(NativeHandlePair* result);

        /// <summary>Освобождает ресурсы, выделенные для экземпляра <see cref="BatchBoxResult"/>.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "DisposeBatchBoxDetectionResult", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void DisposeBatchBoxDetectionResult(BatchBoxResult* result);

        /// <summary>Создаёт обработчик нейронной сети.</summary>
        /// <param name="modelType">Тип модели.</param>
        /// <param name="config">Информация о модели необходимая для её создания.</param>
        /// <param name="status">Сведения о результате создания.</param>
        /// <returns>Ссылку на экземпляр класса модели нейронной сети.</returns>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "CreateModel", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern nint CreateModel(int modelType, ModelConfig config, out NativeHandlePair status);

        /// <summary>Освобождает экземпляр класса созданный <see cref="CreateModel"/>.</summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "DisposeModel", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void DisposeModel(nint model);

        /// <summary>Выполняет поиск коробок в переданных в параметре <paramref name="input"/>
        /// данных и возвращает результат.
        /// </summary>
        /// <param name="model">Ссылка на созданный <see cref="CreateModel"/> класс.</param>
        /// <param name="input">Данные для анализа.</param>
        /// <returns>Результат обработки. Требует очистки памяти.</returns>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "DetectBoxes", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe NativeHandlePair* DetectBoxes(nint model, PatchOffset input);

        /// <summary>Выполняет обработку переданных в параметре <paramref name="input"/>
        /// данных и возвращает результат.
        /// </summary>
        /// <param name="model">Ссылка на созданный <see cref="CreateModel"/> класс.</param>
        /// <param name="input">Данные для анализа.</param>
        /// <returns>Результат обработки. Требует очистки памяти.</returns>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "Predict", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe NativeHandlePair* Predict(nint model, PackedHeader input);

        /// <summary>Выполняет обработку переданных в параметре <paramref name="input"/>
        /// данных и возвращает вектор признаков.
        /// </summary>
        /// <param name="model">Ссылка на созданный <see cref="CreateModel"/> класс.</param>
        /// <param name="input">Данные для анализа.</param>
        /// <returns>Результат обработки. Требует очистки памяти.</returns>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "PredictVector", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe NativeHandlePair* PredictVector(nint model, PackedHeader input);

        /// <summary>Выполняет обработку переданных в параметре <paramref name="data"/>
        /// данных и возвращает результат.
        /// </summary>
        /// <param name="model">Ссылка на созданный класс выполняющий
        /// расчёт.</param>
        /// <param name="data">Данные для анализа.</param>
        /// <returns>Результат обработки. Требует очистки памяти.</returns>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "PredictBatch", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe NativeHandlePair* PredictBatch(nint model, WrappedHeader data);

        /// <summary>Создаёт обработчик списка вычислительных устройств.</summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "CreateDeviceListProcessor", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe NativeHandlePair* CreateDeviceListProcessor();

        /// <summary>Получает информацию о доступных устройствах на которых может быть запущен процессинг.</summary>
        /// <param name="processor">Ссылка на обработчик, созданный <see cref="CreateDeviceListProcessor"/>.</param>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "GetComputeDevices", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe NativeHandlePair* GetComputeDevices(nint processor);

        /// <summary>Освобождает ресурсы, выделенные для экземпляра <see cref="ComputeDeviceInfo"/>.
        /// </summary>
        /// <param name="info">Ссылка на экземпляр для очистки выделенной памяти.</param>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "DisposeComputeDeviceInfo", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void DisposeComputeDeviceInfo(ComputeDeviceInfo* info);

        /// <summary>Освобождает обработчик, созданный <see cref="CreateDeviceListProcessor"/>.</summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "DisposeDeviceListProcessor", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void DisposeDeviceListProcessor(nint processor);

        /// <summary>Получает данные о наличии лиц на фотографии.</summary>
        /// <param name="model">Ссылка на экземпляр обработчика.</param>
        /// <param name="input">Фото и параметры необходимые
        /// для обработки запроса.</param>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "GetFaceRecallMultiple", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe NativeHandlePair* GetFaceRecallMultiple(nint model, FaceRecallInput input);

        /// <summary>Получает наиболее вероятный гендерный признак для фотографии.</summary>
        /// <param name="model">Ссылка на класс определяющий гендер.</param>
        /// <param name="faceFound">Признак найденного лица.</param>
        /// <param name="data">Данные фрагмента, содержащего лицо.</param>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "GetGender", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe NativeHandlePair* GetGender(nint model, int faceFound, float* data);

        /// <summary>Вычисляет детекции для фрагментов изображений.</summary>
        /// <param name="model">Ссылка на экземпляр обработчика.</param>
        /// <param name="input">Обрабатываемые данные.</param>
        /// <param name="detections">Коробки фрагментов.</param>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTF", EntryPoint = "GetPatchDetections", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe NativeHandlePair* GetPatchDetections(nint model, WrappedHeader input, PatchDetectionBuffer detections);
    }
}
