using Gardalor;
using Gardalor.RealTimeFrameProviding;

using System;

using Contracts;

namespace FrameDecoding {
    public abstract class FrameDependencyHandler {
        FrameId lastInputFrameId;
        protected abstract FrameChannel SecondaryChannel();
        protected abstract FrameChannel PrimaryChannel();

        protected abstract void PushToSecondary(FrameRef frame);
        protected abstract void PushToPrimary(FrameRef frame);

        /// <summary>
        /// Synchronous path: the frame is decoded on the primary channel and the call waits for the
        /// result.
        /// </summary>
        public FrameResult SubmitFrame(FrameRef fr) {
            if (fr == null) throw new ArgumentNullException("fr");

            if (fr.FrameWrapper.Id.SeqId == Guid.Empty) {
                throw new ArgumentException("fr.Frame.Id.SeqId == Guid.Empty");
            }
            PushToPrimary(fr);
            return PrimaryChannel().ReadFrame(true) as FrameResult;
        }



        /// <summary>
        /// With waitForFrame false the read may return null when no decoded frame is ready yet.
        /// </summary>
        public DecodedVideoFrame SubmitFrameToSecondary(FrameRef fr, bool waitForFrame = true) {
            EnqueueToSecondary(fr);
            return SecondaryChannel().ReadFrame(waitForFrame) as DecodedVideoFrame;
        }

        private void EnqueueToSecondary(FrameRef fr) {
            if (fr == null) throw new ArgumentNullException("fr");
            if (fr.FrameWrapper.Id.SeqId == Guid.Empty) {
                throw new ArgumentException("fr.Frame.Id.SeqId == Guid.Empty");
            }
            // The same frame sent twice in a row is ignored, so the secondary decoder never gets a
            // duplicate.
            if (lastInputFrameId == fr.FrameWrapper.Id) return;
            // A new frame in the same sequence is expected to carry the last frame as a
            // dependency; its chain is cut down to only the frames after the last one sent.
            if (lastInputFrameId.SeqId == fr.FrameWrapper.Id.SeqId) {
                // что-то могло из последовательности в F.P.W полностью вылететь
                // (или из самого F.W...). Всякое бывает, но много что будет проблемно
                // такое быть не должно, но всё же

                // например: j + k + m + mpce(j + k + n) второй кадр последовательности будет
                // проигнорирован, и вместо m.P.C.E(j + k + m) для первого будет использован m

                // берём последний фрейм (pfs=j+k),
                // берём крайний индекс последнего фрейма
                // ищем в fwd его index
                int ind = -1;
                // The loop stops at i greater than 0, so element 0 is never a match; if nothing
                // matches the whole frame is sent as it is.
                for (var i = fr.FrameWithDepends.Length - 1; i > 0; i--) {
                    if (fr.FrameWithDepends[i].PrevFrameId == lastInputFrameId) {
                        ind = i;
                        break;
                    }
                }
                if (ind > 0) {
                    // замечаем ошибку, чинимся и выходим
                    // копируем и обновляем
                    var rawWrappers = new RawFrameWrapper[fr.FrameWithDepends.Length - ind];
                    Array.Copy(fr.FrameWithDepends, ind, rawWrappers, 0, rawWrappers.Length);
                    // The rebuilt reference is disposed once it has been pushed, so the channel is
                    // expected to use it right away during the push.
                    using (var frFixed = new FrameRef(rawWrappers, fr.SrcId)) {
                        lastInputFrameId = frFixed.FrameWrapper.Id;
                        PushToSecondary(frFixed);
                    }
                    return;
                }
            }
            // ок, ранее всё было путём, отсылаем как есть и запоминам
            lastInputFrameId = fr.FrameWrapper.Id;
            PushToSecondary(fr);
        }
    }
}
