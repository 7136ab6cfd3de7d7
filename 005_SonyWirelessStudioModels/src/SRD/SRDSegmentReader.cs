using System.IO;

namespace Sony.WirelessStudio.Models.SRD {
    /// <summary>
    /// A base class to read SRD segment 
    /// </summary>
    internal abstract class SRDSegmentReader
    {
        #region Constructors

        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="stream">Source stream</param>
        /// <param name="footer">Segment footer</param>
        /// <param name="bufferSize">Buffer size to read the element</param>
        public SRDSegmentReader(Stream stream, ushort footer, int bufferSize) {
            // Validate the parameters
            if(stream == null) {
                throw new System.ArgumentNullException("stream");
            }

            Stream = stream;
            Footer = footer;
            // The subclass chooses a size that holds a whole element. The first two bytes of every
            // element are read into it before it is known whether they are the footer.
            Buffer = new byte[bufferSize];
            // ReadSize is the fill level of Buffer. Subclasses continue reading from it, so the
            // two probe bytes stay part of the element.
            ReadSize = 0;
        }

        #endregion
        #region Protected Constants

        /// <summary>
        /// Size of segment footer
        /// </summary>
        protected const int FooterSize = 2;
        #endregion
        #region Public Properties

        /// <summary>
        /// Whether to want to observe the segment
        /// </summary>
        public virtual bool IsObserved {
            get {
                // The base default is false, meaning a segment is skipped unless a subclass says
                // otherwise.
                return false;
            }
        }

       #endregion
       #region Private Properties

        /// <summary>
        /// Source stream
        /// </summary>
        private Stream Stream {
            get;
        }

        /// <summary>
        /// Segment footer value
        /// </summary>
        private ushort Footer {
            get;
        }
        #endregion
        #region Protected Properties

        /// <summary>
        /// Buffer to read a element
        /// </summary>
        protected byte[] Buffer {
            get;
        }

        /// <summary>
        /// Size of Buffer has read
        /// </summary>
        protected int ReadSize {
            get;
            set;
        }
        #endregion
        #region Private Properties

        /// <summary>
        /// Whether the end of segment was reached
        /// </summary>
        private bool IsEnd {
            get;
            set;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Reset manager properties
        /// </summary>
        public void Reset() {
            IsEnd = false;
            ReadSize = 0;
        }

        /// <summary>
        /// Read next element
        /// </summary>
        /// <returns>Whether succeeded to read</returns>
        public bool ReadNextElement() {
            // Once the footer has been seen, every call returns false until Reset is called for
            // the next segment.
            if(IsEnd) {
                return false;
            }

            // Read two bytes to judge whether the footer was reached
            if(ReadBytes(FooterSize) != FooterSize) {
                // Not enough length
                throw new IOException("Insufficient length.");
            }

            // Extract the read bytes as UInt16 value
            ushort value = LittleEndianBitConverter.ToUInt16(Buffer, 0);

            // Whether the footer was reached
            if(value == Footer) {
                // Reached the footer.

                IsEnd = true;

                // Reset for the next loop
                ClearBuffer();

                // No element to read
                return false;
            }

            // Well, not reached the footer yet. It should be an element.
            // Read the element.
            ReadElement();

            // Reset for the next loop
            ClearBuffer();

            // Whether the element was read success
            return true;
        }

        /// <summary>
        /// Skip this segment entirely
        /// </summary>
        public void Skip() {
            if(IsEnd) {
                return;
            }

            // Consumes probe bytes and elements until the footer value appears. Skipped elements
            // are never decoded and no handler is called.
            while(true) {
                // Read two bytes to judge whether the footer was reached
                if(ReadBytes(FooterSize) != FooterSize) {
                    // Not enough length
                    throw new IOException("Insufficient length.");
                }

                // Extract the read bytes as UInt16 value
                ushort value = LittleEndianBitConverter.ToUInt16(Buffer, 0);

                // Whether the footer was reached
                if(value == Footer) {
                    // Reached the footer.
                    IsEnd = true;

                    // Reset for the next loop
                    ClearBuffer();
                    break;
                }

                // Well, not reached the footer yet. It should be an element.
                // Skip the element.
                SkipElement();

                // Reset for the next loop
                ClearBuffer();
            }
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Read the element
        /// </summary>
        protected abstract void ReadElement();

        /// <summary>
        /// Skip the element
        /// </summary>
        protected abstract void SkipElement();

        /// <summary>
        /// Read bytes to Buffer
        /// </summary>
        /// <param name="count">Number of bytes to read</param>
        /// <returns>Number of bytes actually read</returns>
        protected int ReadBytes(int count) {
            // Appends at ReadSize so one element can be assembled from several reads. It returns
            // the count actually read, which can be smaller than asked near the end of the stream.
            int read = Stream.Read(Buffer, ReadSize, count);
            ReadSize += read;
            return read;
        }

        /// <summary>
        /// Skip reading some bytes
        /// </summary>
        /// <param name="length"></param>
        protected void SkipReading(int length) {
            // Moves the stream position without reading. Stream.Seek throws NotSupportedException
            // on a stream that cannot seek.
            Stream.Seek(length, SeekOrigin.Current);
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Clear Buffer
        /// </summary>
        private void ClearBuffer() {
            // Only the fill level is reset; old bytes stay in Buffer and are overwritten by the
            // next element.
            ReadSize = 0;
        }

       #endregion
    }
}
