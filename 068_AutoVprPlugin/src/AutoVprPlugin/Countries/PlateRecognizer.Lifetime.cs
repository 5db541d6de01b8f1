using System;

namespace AutoVprPlugin.Countries
{
    /// <summary>
    /// The recogniser's lifetime part (the partial the class names but no file held): open state and release of
    /// the native recogniser and the SDK modules loaded for it. Nothing native is called when nothing was opened.
    /// </summary>
    internal partial class PlateRecognizer
    {
        public bool IsOpen()
        {
            return _isInitialized && !_isDisposed && _recognizerHandle != IntPtr.Zero;
        }

        public void Dispose()
        {
            if (_isDisposed)
                return;
            if (_recognizerHandle != IntPtr.Zero)
            {
                RecognizerInterop.Finalize(_recognizerHandle);
                _recognizerHandle = IntPtr.Zero;
            }
            if (_loadedModuleNames != null)
            {
                foreach (var moduleName in _loadedModuleNames)
                {
                    if (moduleName != null)
                        RecognizerInterop.McUnLoadModule(moduleName);
                }
                _loadedModuleNames = null;
            }
            _modulesLoaded = false;
            _isInitialized = false;
            _isDisposed = true;
        }
    }
}
