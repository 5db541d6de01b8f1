using Mp4Boxes;
namespace Mp4Boxes{using System;public class ValueEventArgs<T> : EventArgs{public T Value;public ValueEventArgs(T value){this.Value=value;}}}
