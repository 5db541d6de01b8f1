/*
 * Holds an ordered list of child atoms and handles reading, finding and writing them. The parsing
 * constructor reads children through a BoxParser within the bytes left after the header. It wraps
 * those reads in PushContainer and PopContainer with this box's type code. Writing emits the
 * WriteBeforeChildren hook, then each child, and pads with zeros any child that writes fewer bytes
 * than its reported size. GetSize returns the stored size, except that a header-only size of 8 is
 * replaced by the sum of the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mp4Boxes
{
    public class Mp4ContainerBox : Atom
    {
        private List<Atom> children;

        public Mp4ContainerBox(uint size, uint name) : this(size, name, 0)
        {
        }

        public Mp4ContainerBox(uint size, uint name, ulong pos) : base(size, name, pos)
        {
            SetChildren(new List<Atom>());
        }

        public Mp4ContainerBox(uint size, uint name, ulong pos, BoxStream input, BoxParser pr) : base(size, name, pos)
        {
            // With a 12-byte header, the 4 bytes after the basic 8-byte header are skipped, so
            // child parsing starts at the first child.
            if (GetHeaderSize() == 12)
            {
                input.Seek(input.GetPosition() + 4);
            }

            ReadChildren(input, pr, size - GetHeaderSize());
        }

        public void AddBox(Atom box)
        {
            InsertChild(box, -1);
        }

        public void InsertChild(Atom box, int index)
        {
            // An atom with a parent is refused, so InsertChild cannot place one atom in two
            // containers.
            if (box.GetParent() != null) // this shouldn't happen
            {
                throw new Exception("INVALID_PARAMETERS");
            }

            // An index of -1 appends; any other index goes to List.Insert, which throws
            // ArgumentOutOfRangeException when the index is outside 0..Count.
            if (index == -1)
            {
                GetChildren().Add(box);
            }
            else
            {
                GetChildren().Insert(index, box);
            }

            box.SetParent(this);
        }

        /// <summary>
        /// <para>Searches for a given path. Paths must be composed of 4-char-names separated by slashes.</para>
        /// Example: moov/trak/mdia/minf
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public T GetByPath<T>(string path) where T : Atom
        {
            Mp4ContainerBox container = this;

            // Paths shorter than four characters, including an empty one, skip the loop and return
            // null. A trailing slash leaves an empty remainder, so "moov/" also ends here with
            // null.
            while (path.Length >= 4) // still something left to process
            {
                string nextPathElement;
                if (path.Length == 4)
                {
                    nextPathElement = null;
                }
                else if (path[4] == '/')
                {
                    nextPathElement = path.Substring(5);
                }
                else
                {
                    return null;
                }

                // at this point we are considering a 4-char name, possibly followed by a '/'

                uint name = FourCc.MakeIntCode(path[0], path[1], path[2], path[3]);

                Atom pathBox = container.FindChild<Atom>(name);

                if (pathBox == null)
                {
                    return null;
                }

                if (nextPathElement != null)
                {
                    path = nextPathElement;
                    // An intermediate element must itself be a container; a leaf atom in the
                    // middle of the path makes the search return null.
                    container = pathBox as Mp4ContainerBox;
                    if (container == null)
                    {
                        return null;
                    }
                }
                else
                {
                    // this is the end of the path => we found the box we were looking for
                    return (T)pathBox;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches within the direct children. Does not search deeper
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public T FindChild<T>(uint name) where T : Atom
        {
            // Returns the first direct child with a matching type code, or null. The cast throws
            // InvalidCastException if that child is not a T.
            return (T)GetChildren().FirstOrDefault(box => box.GetTypeCode() == name);
        }

        public void ReadChildren(BoxStream input, BoxParser pr, long remaining)
        {
            // The children list is replaced rather than added to, so calling this again drops
            // earlier children.
            SetChildren(new List<Atom>());
            Atom box = null;
            long left = remaining;
            // The push and pop bracket all child reads, so the parser knows this box's type code
            // while children are parsed.
            pr.PushContainer(GetTypeCode());
            // left is passed by reference, so how far the loop goes depends on how ReadBox updates
            // it; the loop also stops when ReadBox returns null.
            while (left > 0 && (box = pr.ReadBox(input, ref left)) != null)
            {
                box.SetParent(this);
                GetChildren().Add(box);
            }

            pr.PopContainer();
        }

        public override void WriteContent(BoxStream writer)
        {
            WriteBeforeChildren(writer);
            foreach (Atom box in GetChildren())
            {
                long start = writer.GetPosition();
                box.Save(writer);
                long written = writer.GetPosition() - start;
                // A child that writes more bytes than its reported size would shift every later
                // offset, so this throws.
                if (written > box.GetSize())
                {
                    throw new Exception("Internal error");
                }

                if (written < box.GetSize())
                {
                    // A shortfall is filled with zero bytes to keep the declared size. Gaps over
                    // 1024 bytes throw instead of being padded.
                    ulong padding = box.GetSize() - (ulong)written;
                    if (padding > 1024)
                    {
                        throw new Exception("WARNING: padding would be too large.");
                    }

                    for (uint i = 0; i < padding; i++)
                    {
                        writer.WriteByte(0);
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to write fields that come before the children; the default writes
        /// nothing.
        /// </summary>
        protected virtual void WriteBeforeChildren(BoxStream writer)
        {
        }

        public List<Atom> GetChildren()
        {
            return children;
        }

        private void SetChildren(List<Atom> value)
        {
            children = value;
        }

        public override uint GetSize()
        {
            // Only a box whose stored size is exactly 8 (header only) and which has children gets
            // a computed size. Children of 16 and 24 bytes give 8 + 40 = 48.
            if (base.GetSize() != 8 || GetChildren() == null || GetChildren().Count <= 0)
            {
                return base.GetSize();
            }

            uint total = 0;
            foreach (Atom box in GetChildren())
            {
                total += box.GetSize();
            }

            return 8 + total;
        }

        protected override void SetSize(uint size)
        {
            base.SetSize(size);
        }
    }
}
