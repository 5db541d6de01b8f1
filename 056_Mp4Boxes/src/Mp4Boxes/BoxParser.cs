/*
 * Reads one box from a BoxStream: a 32-bit size, a 32-bit type code and, when the size field is 1,
 * a 64-bit size. It checks the size against the bytes the caller says are left, then builds an
 * object whose class depends on the type code. If no branch builds one, it falls back to a
 * RawAtom. A stack of container type codes held by the parser lets the choice for some types
 * depend on the enclosing box, so code that reads nested content must push the container's type
 * before reading children and pop it afterwards. Each successful read leaves the stream at the
 * box's end and lowers the caller's remaining count by the box size, so repeated calls can walk
 * sibling boxes in order.
 */
namespace Mp4Boxes
{
    public partial class BoxParser
    {
        /// <summary>
        /// Returns the type code on top of the container stack, or 0 when the stack is empty, so
        /// boxes read at top level see 0 as their container.
        /// </summary>
        public uint CurrentContainer()
        {
            if (containerStack.Count > 0)
            {
                return containerStack.Peek();
            }

            return 0;
        }

        /// <summary>
        /// Stack&lt;T&gt;.Pop throws InvalidOperationException on an empty stack, so every call
        /// must match an earlier PushContainer.
        /// </summary>
        public void PopContainer()
        {
            containerStack.Pop();
        }

        /// <summary>
        /// Makes the given type the value CurrentContainer returns until the matching PopContainer,
        /// which is how ReadBox learns that it is reading inside stsd or tref.
        /// </summary>
        public void PushContainer(uint type)
        {
            containerStack.Push(type);
        }

        /// <summary>
        /// Shared by every ReadBox call on this parser instance, including nested ones made through
        /// the parser reference handed to box constructors; ReadBox reads it but never pushes or
        /// pops.
        /// </summary>
        System.Collections.Generic.Stack<uint> containerStack = new System.Collections.Generic.Stack<uint>();

        /// <summary>
        /// Treats everything from the current position to the stream's end as available, e.g.
        /// length 5000 at position 1200 gives 3800; the reduced count the overload writes back is
        /// discarded here.
        /// </summary>
        public virtual Atom ReadBox(BoxStream stream)
        {
            long remaining = stream.GetLength() - stream.GetPosition();
            return ReadBox(stream, ref remaining);
        }

        /// <summary>
        /// Returns null without reading anything if fewer than 8 bytes remain, and throws
        /// "INVALID_FORMAT" for a malformed header. On success the stream sits at the box's end and
        /// remaining has been reduced by the box's full size.
        /// </summary>
        public virtual Atom ReadBox(BoxStream stream, ref long remaining)
        {
            Atom box = null;

            // Eight bytes is the smallest possible header, the 32-bit size plus the 32-bit type.
            if (remaining < 8)
            {
                return null;
            }

            // The start offset is kept to compute the box's end and to rewind the stream when the
            // header checks fail.
            long start = stream.GetPosition();
            uint size32 = stream.ReadUInt32();
            ulong largeSize = 0;
            ulong size = size32;
            uint type = stream.ReadUInt32();
            // Assumes the 32-bit size; the size 0 and size 1 cases below replace this end.
            long end = start + (long)(size32);
            // A size field of 0 means the box runs to the end of the stream: start 500 in a
            // 2000-byte stream gives size 1500 and end 2000.
            if (size == 0)
            {
                // When the stream is shorter than start, size stays 0 and the check below rejects
                // it.
                if (stream.GetLength() >= start)
                {
                    size = (ulong)(stream.GetLength() - start);
                }

                end = start + (long)(size);
            }
            else if (size == 1)
            {
                // A size field of 1 means a 64-bit size follows the type, making a 16-byte header,
                // so at least 16 bytes must remain. The stream is rewound to start before
                // throwing.
                if (remaining < 16)
                {
                    stream.SetPosition(start);
                    throw new System.Exception("INVALID_FORMAT");
                }

                // The 64-bit value becomes the box size. It is also kept in largeSize for the
                // branches that accept this form and for the RawAtom fallback.
                largeSize = stream.ReadUInt64();
                size = largeSize;
                end = start + (long)(largeSize);
            }

            // The size includes the header, so anything under 8 is impossible, and the box must
            // fit in what the caller allows. For example, size32 = 100 with remaining = 80 throws
            // after rewinding to start. The comparison is unsigned, and remaining is at least 8
            // here.
            if (size < 8 || size > (ulong)(remaining))
            {
                stream.SetPosition(start);
                throw new System.Exception("INVALID_FORMAT");
            }

            // Branches on the type code. Most branches reject the 64-bit size form and throw when
            // size32 is 1; those throws leave the stream after the 16-byte header instead of
            // rewinding.
            if (type == BoxTypes.MoovType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                // Constructors in this chain get size32 and a stream positioned just after the
                // 8-byte header. Those also given this parser can reach the container stack and
                // call ReadBox again.
                box = new SampleDescriptionBox(size32, stream, this);
            }
            else if (type == BoxTypes.MvhdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new TrackHeaderBox(size32, stream);
            }
            else if (type == BoxTypes.MfhdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new UInt32ValueBox(size32, stream);
            }
            else if (type == BoxTypes.TrakType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                // Receives the parser, so it has access to PushContainer, PopContainer and ReadBox
                // for any content it reads.
                box = new ContainerBox02(size32, stream, this);
            }
            else if (type == BoxTypes.HdlrType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new HandlerBox(size32, stream);
            }
            else if (type == BoxTypes.TkhdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new LeafBox04(size32, stream);
            }
            else if (type == BoxTypes.TfhdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new TrackFragmentHeaderBox(size32, stream);
            }
            else if (type == BoxTypes.TrunType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new TrackRunBox(size32, stream);
            }
            else if (type == BoxTypes.MdhdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new MediaHeaderBox(size32, stream);
            }
            else if (type == BoxTypes.StsdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                // The global:: qualifier makes lookup start at the global namespace, so this binds
                // to a top-level SampleDescriptionBox even if Mp4Boxes declares one, as the moov
                // branch above uses.
                box = new global::SampleDescriptionBox(size32, stream, this);
            }
            else if (type == BoxTypes.StscType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new SampleToChunkBox(size32, stream);
            }
            else if (type == BoxTypes.StcoType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new ChunkOffsetBox(size32, stream);
            }
            else if (type == BoxTypes.Co64Type)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new ChunkOffset64Box(size32, stream);
            }
            else if (type == BoxTypes.StszType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new SampleSizeBox(size32, stream);
            }
            else if (type == BoxTypes.SttsType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new TimeToSampleBox(size32, stream);
            }
            else if (type == BoxTypes.CttsType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new CompositionOffsetBox(size32, stream);
            }
            else if (type == BoxTypes.StssType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new SyncSampleBox(size32, stream);
            }
            else if (type == BoxTypes.IodsType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new ChildBoxContainer(size32, stream);
            }
            else if (type == BoxTypes.EsdsType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new EsdsBox(size32, stream);
            }
            else if (type == BoxTypes.Mp4sType)
            {
                // The 64-bit check comes before the container test, so this type throws on size32
                // = 1 even when it is not under stsd.
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                // The sample entry types from here through alac are built only when the enclosing
                // box, as pushed on the stack, is stsd. Elsewhere box stays null and the RawAtom
                // fallback below handles them.
                if (CurrentContainer() == BoxTypes.StsdType)
                {
                    box = new VideoSampleEntry(size32, stream, this);
                }
            }
            else if (type == BoxTypes.EncaType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                if (CurrentContainer() == BoxTypes.StsdType)
                {
                    box = new EncryptedAudioSampleEntry(size32, stream, this);
                }
            }
            else if (type == BoxTypes.EncvType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                if (CurrentContainer() == BoxTypes.StsdType)
                {
                    box = new EncryptedVideoSampleEntry(size32, stream, this);
                }
            }
            else if (type == BoxTypes.DrmsType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                if (CurrentContainer() == BoxTypes.StsdType)
                {
                    box = new AudioSampleEntry2(size32, stream, this);
                }
            }
            else if (type == BoxTypes.DrmiType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                if (CurrentContainer() == BoxTypes.StsdType)
                {
                    box = new VisualSampleEntry2(size32, stream, this);
                }
            }
            else if (type == BoxTypes.Mp4aType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                if (CurrentContainer() == BoxTypes.StsdType)
                {
                    box = new MpegAudioSampleEntry(size32, stream, this);
                }
            }
            else if (type == BoxTypes.Mp4vType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                if (CurrentContainer() == BoxTypes.StsdType)
                {
                    box = new TextSampleEntry(size32, stream, this);
                }
            }
            else if (type == BoxTypes.Avc1Type)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                if (CurrentContainer() == BoxTypes.StsdType)
                {
                    box = new CodecConfigAtom(size32, stream, this);
                }
            }
            else if (type == BoxTypes.AlacType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                if (CurrentContainer() == BoxTypes.StsdType)
                {
                    // Unlike the other sample entry branches, the type code is passed explicitly
                    // to the constructor.
                    box = new SampleDescriptionAtom(size32, BoxTypes.AlacType, stream, this);
                }
            }
            else if (type == BoxTypes.AvcCType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                // No container test here, so this type is built wherever it appears.
                box = new DescriptorAtom(size32, stream);
            }
            else if (type == BoxTypes.UuidType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new UuidBox(size32, stream);
            }
            else if (type == BoxTypes.Id8Type)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new StringAtom(size32, stream);
            }
            else if (type == BoxTypes.Bdl8Type)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new ValuePairAtom(size32, stream);
            }
            else if (type == BoxTypes.DrefType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new EntryListFullBox(size32, stream, this);
            }
            else if (type == BoxTypes.UrlType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new NullTerminatedStringBox(size32, stream);
            }
            else if (type == BoxTypes.ElstType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new LeafBox22(size32, stream);
            }
            else if (type == BoxTypes.VmhdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new VideoMediaHeaderBox(size32, stream);
            }
            else if (type == BoxTypes.SmhdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new SoundMediaHeaderBox(size32, stream);
            }
            else if (type == BoxTypes.NmhdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new NullMediaHeaderBox(size32, stream);
            }
            else if (type == BoxTypes.HmhdType)
            {
                if (size32 == 1)
                {
                    throw new System.Exception("INVALID_FORMAT");
                }

                box = new UnknownSampleEntry(size32, stream);
            }
            else if (type != BoxTypes.FrmaType && type != BoxTypes.SchmType)
            {
                // frma and schm skip this whole inner chain and end up as RawAtom.
                if (type == BoxTypes.FtypType)
                {
                    if (size32 == 1)
                    {
                        throw new System.Exception("INVALID_FORMAT");
                    }

                    box = new FileTypeBox(size32, stream);
                }
                else if (type == BoxTypes.RtpType)
                {
                    if (size32 == 1)
                    {
                        throw new System.Exception("INVALID_FORMAT");
                    }

                    // The same type code produces two classes: under stsd a RatioBox that gets the
                    // parser, anywhere else a TextBox built from the stream alone.
                    if (CurrentContainer() == BoxTypes.StsdType)
                    {
                        box = new RatioBox(size32, stream, this);
                    }
                    else
                    {
                        box = new TextBox(size32, stream);
                    }
                }
                else if (type == BoxTypes.TimsType)
                {
                    if (size32 == 1)
                    {
                        throw new System.Exception("INVALID_FORMAT");
                    }

                    box = new MovieExtendsHeaderBox(size32, stream);
                }
                else if (type == BoxTypes.SdpType)
                {
                    if (size32 == 1)
                    {
                        throw new System.Exception("INVALID_FORMAT");
                    }

                    box = new SdpBox(size32, stream);
                }
                else if (type != BoxTypes.IkmsType && type != BoxTypes.IsfmType && type != BoxTypes.IsltType && type != BoxTypes.OdheType && type != BoxTypes.OhdrType && type != BoxTypes.OddaType && type != BoxTypes.OdafType && type != BoxTypes.GrpiType && type != BoxTypes.IproType)
                {
                    // These reference types are built only when the enclosing box is tref.
                    // Elsewhere they become RawAtom, and the 64-bit rejection inside applies only
                    // under tref.
                    if (type == BoxTypes.HintType || type == BoxTypes.CdscType || type == BoxTypes.CdscType || type == BoxTypes.SyncType || type == BoxTypes.MpodType || type == BoxTypes.DpndType || type == BoxTypes.IpirType || type == BoxTypes.AlisType || type == BoxTypes.ChapType)
                    {
                        if (CurrentContainer() == BoxTypes.TrefType)
                        {
                            if (size32 == 1)
                            {
                                throw new System.Exception("INVALID_FORMAT");
                            }

                            // The type code is passed in, so one class stands for every reference
                            // kind in the list above.
                            box = new UInt32ListBox(type, size32, stream);
                        }
                    }
                    else if (type == BoxTypes.TrefType || type == BoxTypes.HntiType || type == BoxTypes.SchiType || type == BoxTypes.SinfType || type == BoxTypes.UdtaType || type == BoxTypes.IlstType || type == BoxTypes.MdriType || type == BoxTypes.WaveType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        // Since size32 = 1 was rejected just above, largeSize is always 0 when it
                        // reaches this constructor.
                        box = new ContainerBox15(size32, type, largeSize, stream, this);
                    }
                    else if (type == BoxTypes.DinfType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        box = new MovieContainerBox(size32, stream, this);
                    }
                    else if (type == BoxTypes.MehdType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        box = new DecodeTimeBox(size32, stream);
                    }
                    else if (type == BoxTypes.TrexType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        box = new TrackExtendsBox(size32, stream);
                    }
                    else if (type == BoxTypes.MvexType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        box = new HeaderOnlyBox(size32, stream, this);
                    }
                    else if (type == BoxTypes.EdtsType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        box = new TrackContainerBox(size32, stream, this);
                    }
                    else if (type == BoxTypes.MoofType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        box = new MovieFragmentBox(size32, stream, this);
                    }
                    else if (type == BoxTypes.TrafType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        box = new TrackFragmentBox(size32, stream, this);
                    }
                    else if (type == BoxTypes.MfraType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        box = new MovieFragmentRandomAccessBox(size32, stream, this);
                    }
                    else if (type == BoxTypes.MdiaType)
                    {
                        if (size32 == 1)
                        {
                            throw new System.Exception("INVALID_FORMAT");
                        }

                        box = new MediaBox(size32, stream, this);
                    }
                    else if (type == BoxTypes.OdrmType || type == BoxTypes.OdkmType)
                    {
                        // No 64-bit rejection in this branch, so largeSize may be nonzero here,
                        // unlike the shared container branch above.
                        box = new ContainerBox15(size32, type, largeSize, stream, this);
                    }
                    else if (type != BoxTypes.WideType)
                    {
                        // The wide type reaches no branch and becomes RawAtom.
                        if (type == BoxTypes.MdatType)
                        {
                            // mdat accepts both size forms and gets largeSize directly. However
                            // many bytes the constructor reads, the final SetPosition(end) moves
                            // the stream to the box's end.
                            box = new LargeSizeDataBox(size32, largeSize, stream);
                        }
                        else if (type == BoxTypes.FreeType || type == BoxTypes.SkipType)
                        {
                            // free and skip are built without the stream, so their contents are
                            // never read. The final SetPosition(end) steps over them.
                            box = new LeafBox35(size32, type, largeSize);
                        }
                        else if (type == BoxTypes.NameType)
                        {
                            if (size32 == 1)
                            {
                                throw new System.Exception("INVALID_FORMAT");
                            }

                            box = new StringBox(size32, stream);
                        }
                        else if (type == BoxTypes.TfraType)
                        {
                            if (size32 == 1)
                            {
                                throw new System.Exception("INVALID_FORMAT");
                            }

                            box = new TrackFragmentRandomAccessBox(size32, stream);
                        }
                        else if (type == BoxTypes.MfroType)
                        {
                            if (size32 == 1)
                            {
                                throw new System.Exception("INVALID_FORMAT");
                            }

                            // Built from the stream alone, like the other leaf types in this part
                            // of the chain. Only the constructors given this parser can read
                            // nested boxes through ReadBox.
                            box = new UInt32DataBox(size32, stream);
                        }
                        else if (type == BoxTypes.PdinType)
                        {
                            if (size32 == 1)
                            {
                                throw new System.Exception("INVALID_FORMAT");
                            }

                            box = new EditListBox(size32, stream);
                        }
                        else if (type == BoxTypes.StblType)
                        {
                            if (size32 == 1)
                            {
                                throw new System.Exception("INVALID_FORMAT");
                            }

                            // Receives the parser, so the stsd type it may read through ReadBox
                            // can be pushed for the sample entry branches above.
                            box = new SampleTableBox(size32, stream, this);
                        }
                        else if (type == BoxTypes.MinfType)
                        {
                            if (size32 == 1)
                            {
                                throw new System.Exception("INVALID_FORMAT");
                            }

                            box = new MediaInformationBox(size32, stream, this);
                        }
                        else if (type == BoxTypes.SdtpType)
                        {
                            if (size32 == 1)
                            {
                                throw new System.Exception("INVALID_FORMAT");
                            }

                            box = new SampleDependencyTypeBox(size32, stream);
                        }
                        else if (type == BoxTypes.MetaType)
                        {
                            if (size32 == 1)
                            {
                                throw new System.Exception("INVALID_FORMAT");
                            }

                            // This is the last branch. A type not matched anywhere in the chain
                            // leaves box null.
                            box = new VersionedSizeBox(size32, stream, this);
                        }
                    }
                }
            }

            // Reached for unknown types, the excluded types (frma, schm, the ikms group and wide),
            // sample entry types outside stsd and reference types outside tref.
            if (box == null)
            {
                uint headerSize = 8;
                if (size32 == 1)
                {
                    // With the 64-bit form the header is 16 bytes: 4 for the size, 4 for the type
                    // and 8 for the large size.
                    headerSize += 8;
                }

                // Places the stream at the first payload byte for RawAtom, e.g. start 1000 with
                // size32 = 1 gives 1016. This matters for reference types outside tref, whose
                // header was read but whose branch built nothing.
                stream.SetPosition((start + headerSize));
                box = new RawAtom(size32, type, largeSize, stream);
            }

            // Removes the whole box, header included, from the caller's budget: remaining 3800 and
            // size 24 leave 3776, which is what a caller's loop over siblings should test next.
            remaining = (remaining - (long)(size));
            // Jumping to end rather than trusting the constructor puts the next read at the
            // following sibling no matter how much was consumed. For a size-0 box, end is the
            // stream length.
            stream.SetPosition(end);
            return box;
        }
    }
}
