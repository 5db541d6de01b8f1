/*
 * Cascade classifier that shares ClassificationOptions and result handling with
 * CVHogSvmHumanClassifier through ClassificationProcessor.
 */
using System;
using Analysis.Base;

namespace Analysis.Bricks
{
    public sealed class CascadeClassifier
     : ClassificationProcessor
    {
        protected override unsafe IntPtr CreateTarget(Options* opt)
        {
            IntPtr cls;
            ImportDeclarations.CreateCVCascadeClassifier(out cls, (ClassificationOptions*)opt);
            return cls;
        }
    }

}
