/*
 * Reads and writes a fixed set of Data types (Cross, Dot, GameData, Level, Package, Path, Root,
 * Stage and Stage.Record) in the protocol buffers wire format, through protobuf-net's TypeModel
 * hooks. GetKeyImpl maps a type to its index in knownTypes, and Serialize and Deserialize switch
 * on that same index to reach a typed Write or Read overload. Each Write emits a member only when
 * it differs from its default, and nests child objects as length-delimited sub-items by calling
 * the child's Write between StartSubItem and EndSubItem. Each Read loops over field headers until
 * its message ends, dispatches on the field number, merges into a passed-in instance or creates
 * one, and skips unknown fields. Root holds GameData, Packages, Levels and Stages, and these hold
 * Levels, which hold Paths, Dots and Crosses.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

/// <summary>
/// Supplies the type-key lookup and the per-key dispatch that TypeModel's entry points call into.
/// All per-type wire logic lives in the private static Write and Read pairs, which call one another
/// directly for nested members without going back through the key lookup.
/// </summary>
public sealed class DataBuilder : global::ProtoBuf.Meta.TypeModel {
    /// <summary>
    /// Adds no state of its own; every helper below is static and works only on the object and the
    /// reader or writer it is given.
    /// </summary>
    public DataBuilder() {}

    /// <summary>
    /// An entry's index in this array is its key for Serialize and Deserialize: Cross is 0, Level
    /// is 3 and Stage.Record is 8. Reordering, inserting or removing an entry without changing both
    /// switch statements to match would send values to the wrong overload and fail at the cast.
    /// </summary>
    private static readonly System.Type[] knownTypes = new System.Type[] { typeof(Data.Cross), typeof(Data.Dot), typeof(Data.GameData), typeof(Data.Level), typeof(Data.Package), typeof(Data.Path), typeof(Data.Root), typeof(Data.Stage), typeof(Data.Stage.Record) };

    /// <summary>
    /// Writes x, y and t as varint fields 1, 2 and 3, each only when nonzero. A Cross with all
    /// three at 0 writes no bytes and reads back with whatever values the parameterless constructor
    /// gives it.
    /// </summary>
    private static void Write(Data.Cross obj, global::ProtoBuf.ProtoWriter dest) {
        // Compares exact runtime types, so an instance of any subclass is rejected through
        // ThrowUnexpectedSubtype instead of being written with only its base members. Every Write
        // below opens with the same check for its own type.
        if ((object)obj.GetType() != (object)typeof(Data.Cross))
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data.Cross), obj.GetType());
        int val = obj.x;
        // Zero is the protobuf default and is left out of the stream. A negative value such as -1
        // is still written, and as a varint int32 it takes ten bytes.
        if (val != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val, dest);
        }
        int val0 = obj.y;
        if (val0 != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val0, dest);
        }
        int val1 = obj.t;
        if (val1 != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val1, dest);
        }
    }
    /// <summary>
    /// Reads field headers until ReadFieldHeader returns 0, which marks the end of the enclosing
    /// sub-item or stream. Fields may arrive in any order, and when a field number repeats, the
    /// last value overwrites the earlier one. A passed-in obj is updated in place; with null, a new
    /// Cross is made on the first field.
    /// </summary>
    private static Data.Cross Read(Data.Cross obj, global::ProtoBuf.ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
                case 1:
                    // The instance is created inside each case, on the first field actually seen.
                    // NoteObject registers the new object with the reader straight after
                    // construction, before any of its values are read.
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Cross(), source); }
                    int val = source.ReadInt32();
                    obj.x = val;
                    break;
                case 2:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Cross(), source); }
                    int val0 = source.ReadInt32();
                    obj.y = val0;
                    break;
                case 3:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Cross(), source); }
                    int val1 = source.ReadInt32();
                    obj.t = val1;
                    break;
                default:
                    // Field numbers other than 1 to 3 are skipped with SkipField, so a stream with
                    // extra fields still decodes; such a field still causes the instance to be
                    // created.
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Cross(), source); }
                    source.SkipField();
                    break;
            }
        }
        // Reached when the message had no fields, so Read never returns null: an empty sub-item
        // gives a new Cross with constructor defaults.
        if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Cross(), source); }
        return obj;
    }
    /// <summary>
    /// Writes t as field 1 and c as field 2. In Cross, t is field 3, so field numbers are set per
    /// type, and each must stay matched with the case labels in the same type's Read.
    /// </summary>
    private static void Write(Data.Dot obj, global::ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(Data.Dot))
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data.Dot), obj.GetType());
        int val1 = obj.t;
        if (val1 != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val1, dest);
        }
        int val = obj.c;
        if (val != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val, dest);
        }
    }
    /// <summary>
    /// Field 1 goes to t and field 2 to c, mirroring Write(Data.Dot). Nonzero values overwrite
    /// anything already set on a passed-in instance, and absent fields leave it unchanged.
    /// </summary>
    private static Data.Dot Read(Data.Dot obj, global::ProtoBuf.ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
                case 1:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Dot(), source); }
                    int val1 = source.ReadInt32();
                    obj.t = val1;
                    break;
                case 2:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Dot(), source); }
                    int val = source.ReadInt32();
                    obj.c = val;
                    break;
                default:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Dot(), source); }
                    source.SkipField();
                    break;
            }
        }
        if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Dot(), source); }
        return obj;
    }
    /// <summary>
    /// Writes only key, under field 100, the same number Level, Package and Stage use for their
    /// key. With a null key nothing is written, and the GameData becomes an empty sub-item inside
    /// Root.
    /// </summary>
    private static void Write(Data.GameData obj, global::ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(Data.GameData))
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data.GameData), obj.GetType());
        string val = obj.key;
        if (val != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val, dest);
        }
    }
    /// <summary>
    /// Field 100 is the only field this reader recognises. ReadString's result is assigned only
    /// when non-null, so otherwise a passed-in instance keeps its existing key.
    /// </summary>
    private static Data.GameData Read(Data.GameData obj, global::ProtoBuf.ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
                case 100:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.GameData(), source); }
                    string val = source.ReadString();
                    if (val != null) obj.key = val;
                    break;
                default:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.GameData(), source); }
                    source.SkipField();
                    break;
            }
        }
        if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.GameData(), source); }
        return obj;
    }
    /// <summary>
    /// Writes fields 1 to 18 in number order and then key as field 100. Scalars are skipped at
    /// their defaults, single Path members are skipped when null, and the Path, Dot and Cross
    /// arrays are written unpacked, with one header and sub-item for each element.
    /// </summary>
    private static void Write(Data.Level obj, global::ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(Data.Level))
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data.Level), obj.GetType());
        int val = obj.width;
        if (val != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val, dest);
        }
        int val0 = obj.height;
        if (val0 != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val0, dest);
        }
        Data.Path[] val1 = obj.paths;
        if (val1 != null) {
            // Each non-null Path is written as its own field 3 entry. Null elements are dropped,
            // so a paths array of length 3 with a null in the middle reads back with length 2, and
            // the last element moves from index 2 to index 1.
            for (int i = 0; i < ((Data.Path[])val1).Length; i++) {
                Data.Path val2 = ((Data.Path[])val1)[i];
                if (val2 == null) continue;
                // The header with WireType.String must come before StartSubItem. EndSubItem must
                // get the token from the matching StartSubItem, after the nested Write has
                // finished, so that the length prefix covers exactly the child's bytes.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(val2, dest);
                Write(val2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }
        // Dots follow the same pattern as paths, on field 4. A Dot whose t and c are both 0 still
        // gets a header and a zero-length sub-item, so it keeps its slot in the array on read.
        Data.Dot[] val3 = obj.dots;
        if (val3 != null) {
            for (int i = 0; i < ((Data.Dot[])val3).Length; i++) {
                Data.Dot val4 = ((Data.Dot[])val3)[i];
                if (val4 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(val4, dest);
                Write(val4, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }
        float val5 = obj.LvDetour;
        // Floats are written as four-byte Fixed32 values. The != test treats -0.0 as equal to 0,
        // so negative zero is left out and reads back as the constructor default, while NaN
        // compares unequal to everything and is written.
        if (val5 != default(float)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Fixed32, dest);
            global::ProtoBuf.ProtoWriter.WriteSingle(val5, dest);
        }
        float val6 = obj.LvFree;
        if (val6 != default(float)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Fixed32, dest);
            global::ProtoBuf.ProtoWriter.WriteSingle(val6, dest);
        }
        float val7 = obj.deviation;
        if (val7 != default(float)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Fixed32, dest);
            global::ProtoBuf.ProtoWriter.WriteSingle(val7, dest);
        }
        float val8 = obj.bending;
        if (val8 != default(float)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Fixed32, dest);
            global::ProtoBuf.ProtoWriter.WriteSingle(val8, dest);
        }
        float val9 = obj.difficulty;
        if (val9 != default(float)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Fixed32, dest);
            global::ProtoBuf.ProtoWriter.WriteSingle(val9, dest);
        }
        // num is an int on field 10, placed after the five float fields; it has nothing to do with
        // the num member of Stage.
        int val10 = obj.num;
        if (val10 != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val10, dest);
        }
        bool val11 = obj.isRotate;
        // Booleans are written only when true, so false and absent read back the same way: as the
        // constructor default.
        if (val11) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteBoolean(val11, dest);
        }
        bool val12 = obj.isTimer;
        if (val12) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteBoolean(val12, dest);
        }
        // deActiveCells, blockCells, transferCells, riverCells and cloudCells are each a single
        // Path on fields 13, 14, 16, 17 and 18. crossCells, on field 15 between them, is a
        // repeated Cross array.
        Data.Path val13 = obj.deActiveCells;
        if (val13 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, dest);
            var token = global::ProtoBuf.ProtoWriter.StartSubItem(val13, dest);
            Write(val13, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
        Data.Path val14 = obj.blockCells;
        if (val14 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, dest);
            var token = global::ProtoBuf.ProtoWriter.StartSubItem(val14, dest);
            Write(val14, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
        Data.Cross[] val15 = obj.crossCells;
        if (val15 != null) {
            for (int i = 0; i < ((Data.Cross[])val15).Length; i++) {
                Data.Cross val16 = ((Data.Cross[])val15)[i];
                if (val16 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(val16, dest);
                Write(val16, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }
        Data.Path val17 = obj.transferCells;
        if (val17 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.String, dest);
            var token = global::ProtoBuf.ProtoWriter.StartSubItem(val17, dest);
            Write(val17, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
        Data.Path val18 = obj.riverCells;
        if (val18 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.String, dest);
            var token = global::ProtoBuf.ProtoWriter.StartSubItem(val18, dest);
            Write(val18, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
        Data.Path val19 = obj.cloudCells;
        if (val19 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(18, global::ProtoBuf.WireType.String, dest);
            var token = global::ProtoBuf.ProtoWriter.StartSubItem(val19, dest);
            Write(val19, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
        // key is written after all the numbered members. Readers accept fields in any order, so
        // its position affects only the byte layout, not Read(Data.Level).
        string val20 = obj.key;
        if (val20 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val20, dest);
        }
    }
    /// <summary>
    /// Handles fields 1 to 18 and 100 in any order, merging into obj when one is passed in.
    /// Repeated fields are appended to the existing arrays, and single Path fields are read into
    /// the current Path instance instead of replacing it.
    /// </summary>
    private static Data.Level Read(Data.Level obj, global::ProtoBuf.ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
                case 1:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    int val = source.ReadInt32();
                    obj.width = val;
                    break;
                case 2:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    int val0 = source.ReadInt32();
                    obj.height = val0;
                    break;
                case 3:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    {
                        Data.Path[] orig = obj.paths;
                        Data.Path[] val1;
                        int count;
                        var tmp = new List<Data.Path>();
                        int field = source.FieldNumber;
                        do {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            // Each element is read into a fresh Path by passing null, so nothing
                            // from the existing array's elements carries over into the new items.
                            Data.Path item = Read((Data.Path)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            tmp.Add(item);
                        } while (source.TryReadFieldHeader(field));
                        Data.Path[] arr = orig;
                        // Appends the run to whatever paths already holds, in a new array. With 2
                        // existing paths and a run of 3, the new array has length 5: the old items
                        // at 0 and 1 and the new ones at 2 to 4. Field 3 entries split by another
                        // field form separate runs, and each run is appended in turn.
                        count = orig == null ? 0 : arr.Length;
                        // field now holds the old array length and is used as the start offset for
                        // copying tmp. orig is copied only when that length is nonzero, which also
                        // covers a null orig.
                        field = count;
                        val1 = new Data.Path[count + tmp.Count];
                        if (field != 0) orig.CopyTo(val1, 0);
                        tmp.CopyTo(val1, field);
                        val1 = val1;
                        if (val1 != null) obj.paths = val1;
                    }
                    break;
                case 4:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    {
                        // Dots on field 4 are gathered and appended the same way as paths, each
                        // Dot read into a fresh instance.
                        Data.Dot[] orig = obj.dots;
                        Data.Dot[] val1;
                        int count;
                        var tmp = new List<Data.Dot>();
                        int field = source.FieldNumber;
                        do {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            Data.Dot item = Read((Data.Dot)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            tmp.Add(item);
                        } while (source.TryReadFieldHeader(field));
                        Data.Dot[] arr = orig;
                        count = orig == null ? 0 : arr.Length;
                        field = count;
                        val1 = new Data.Dot[count + tmp.Count];
                        if (field != 0) orig.CopyTo(val1, 0);
                        tmp.CopyTo(val1, field);
                        val1 = val1;
                        if (val1 != null) obj.dots = val1;
                    }
                    break;
                case 5:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    // Float fields 5 to 9 and the int and bool fields 10 to 12 overwrite
                    // unconditionally, so a later duplicate replaces an earlier one, unlike the
                    // array fields, which accumulate.
                    float val3 = source.ReadSingle();
                    obj.LvDetour = val3;
                    break;
                case 6:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    float val4 = source.ReadSingle();
                    obj.LvFree = val4;
                    break;
                case 7:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    float val5 = source.ReadSingle();
                    obj.deviation = val5;
                    break;
                case 8:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    float val6 = source.ReadSingle();
                    obj.bending = val6;
                    break;
                case 9:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    float val7 = source.ReadSingle();
                    obj.difficulty = val7;
                    break;
                case 10:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    int val8 = source.ReadInt32();
                    obj.num = val8;
                    break;
                case 11:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    bool val9 = source.ReadBoolean();
                    obj.isRotate = val9;
                    break;
                case 12:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    bool val10 = source.ReadBoolean();
                    obj.isTimer = val10;
                    break;
                case 13:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    {
                        // The existing deActiveCells is passed to Read(Data.Path). A second field
                        // 13 entry in the stream, or a Level passed in with deActiveCells already
                        // set, therefore merges into that Path, and its points grow instead of
                        // being replaced.
                        var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        Data.Path val11 = Read(obj.deActiveCells, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                        // Read(Data.Path) never returns null, so after any field 13 entry
                        // deActiveCells holds a Path, even one with no points.
                        if (val11 != null) obj.deActiveCells = val11;
                    }
                    break;
                case 14:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    {
                        var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        Data.Path val12 = Read(obj.blockCells, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                        if (val12 != null) obj.blockCells = val12;
                    }
                    break;
                case 15:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    {
                        // crossCells on field 15 uses the same gather-and-append pattern as paths,
                        // with each Cross read into a fresh instance.
                        Data.Cross[] orig = obj.crossCells;
                        Data.Cross[] val15;
                        int count;
                        var tmp = new List<Data.Cross>();
                        int field = source.FieldNumber;
                        do {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            Data.Cross item = Read((Data.Cross)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            tmp.Add(item);
                        } while (source.TryReadFieldHeader(field));
                        Data.Cross[] arr = orig;
                        count = orig == null ? 0 : arr.Length;
                        field = count;
                        val15 = new Data.Cross[count + tmp.Count];
                        if (field != 0) orig.CopyTo(val15, 0);
                        tmp.CopyTo(val15, field);
                        val15 = val15;
                        if (val15 != null) obj.crossCells = val15;
                    }
                    break;
                case 16:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    {
                        var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // transferCells, riverCells and cloudCells on fields 16 to 18 merge into
                        // their current Path just as deActiveCells and blockCells do.
                        Data.Path val17 = Read(obj.transferCells, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                        if (val17 != null) obj.transferCells = val17;
                    }
                    break;
                case 17:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    {
                        var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        Data.Path val18 = Read(obj.riverCells, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                        if (val18 != null) obj.riverCells = val18;
                    }
                    break;
                case 18:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    {
                        var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        Data.Path val19 = Read(obj.cloudCells, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                        if (val19 != null) obj.cloudCells = val19;
                    }
                    break;
                case 100:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    string val20 = source.ReadString();
                    // A non-null key overwrites the current one; when several field 100 entries
                    // appear, the last one wins.
                    if (val20 != null) obj.key = val20;
                    break;
                default:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
                    source.SkipField();
                    break;
            }
        }
        if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Level(), source); }
        return obj;
    }
    /// <summary>
    /// Writes strings and scalars on fields 2 to 16, levels as repeated sub-items on field 20 and
    /// key on field 100. Field numbers 1 and 17 to 19 are not used by this type, and
    /// Read(Data.Package) skips them if they appear.
    /// </summary>
    private static void Write(Data.Package obj, global::ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(Data.Package))
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data.Package), obj.GetType());
        // Each string is written only when non-null, and each int and bool only when it differs
        // from 0 or false. Every Package member that isn't an array therefore disappears from the
        // stream at its default.
        string val = obj.name;
        if (val != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val, dest);
        }
        string val0 = obj.display;
        if (val0 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val0, dest);
        }
        string val1 = obj.description;
        if (val1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val1, dest);
        }
        string val2 = obj.icon;
        if (val2 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val2, dest);
        }
        int val3 = obj.colorIndex;
        if (val3 != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val3, dest);
        }
        bool val4 = obj.isCommingSoon;
        if (val4) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteBoolean(val4, dest);
        }
        bool val5 = obj.isNew;
        if (val5) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteBoolean(val5, dest);
        }
        string val6 = obj.packageGroupName;
        if (val6 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val6, dest);
        }
        int val7 = obj.needForUnlockStarCount;
        if (val7 != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val7, dest);
        }
        string val8 = obj.lockedDescription;
        if (val8 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val8, dest);
        }
        bool val9 = obj.isShowBoardSize;
        if (val9) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteBoolean(val9, dest);
        }
        bool val10 = obj.isDisplay;
        if (val10) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteBoolean(val10, dest);
        }
        string val11 = obj.achieveKey;
        if (val11 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val11, dest);
        }
        string val12 = obj.iap;
        if (val12 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val12, dest);
        }
        string val13 = obj.reward;
        if (val13 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val13, dest);
        }
        Data.Level[] val14 = obj.levels;
        if (val14 != null) {
            // Each non-null Level is nested as a field 20 sub-item by recursing into
            // Write(Data.Level), which in turn nests its own Path, Dot and Cross children, so one
            // Package write covers its whole level tree.
            for (int i = 0; i < ((Data.Level[])val14).Length; i++) {
                Data.Level val15 = ((Data.Level[])val14)[i];
                if (val15 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(20, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(val15, dest);
                Write(val15, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }
        string val16 = obj.key;
        if (val16 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val16, dest);
        }
    }
    /// <summary>
    /// Strings replace the current value only when ReadString returns non-null; ints and bools
    /// always overwrite. Field 20 appends Levels to any existing levels array, each Level read into
    /// a fresh instance.
    /// </summary>
    private static Data.Package Read(Data.Package obj, global::ProtoBuf.ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
                case 2:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val1 = source.ReadString();
                    if (val1 != null) obj.name = val1;
                    break;
                case 3:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val2 = source.ReadString();
                    if (val2 != null) obj.display = val2;
                    break;
                case 4:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val3 = source.ReadString();
                    if (val3 != null) obj.description = val3;
                    break;
                case 5:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val4 = source.ReadString();
                    if (val4 != null) obj.icon = val4;
                    break;
                case 6:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    int val5 = source.ReadInt32();
                    obj.colorIndex = val5;
                    break;
                case 7:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    bool val6 = source.ReadBoolean();
                    obj.isCommingSoon = val6;
                    break;
                case 8:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    bool val7 = source.ReadBoolean();
                    obj.isNew = val7;
                    break;
                case 9:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val8 = source.ReadString();
                    if (val8 != null) obj.packageGroupName = val8;
                    break;
                case 10:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    int val9 = source.ReadInt32();
                    obj.needForUnlockStarCount = val9;
                    break;
                case 11:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val10 = source.ReadString();
                    if (val10 != null) obj.lockedDescription = val10;
                    break;
                case 12:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    bool val11 = source.ReadBoolean();
                    obj.isShowBoardSize = val11;
                    break;
                case 13:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    bool val12 = source.ReadBoolean();
                    obj.isDisplay = val12;
                    break;
                case 14:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val13 = source.ReadString();
                    if (val13 != null) obj.achieveKey = val13;
                    break;
                case 15:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val14 = source.ReadString();
                    if (val14 != null) obj.iap = val14;
                    break;
                case 16:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val15 = source.ReadString();
                    if (val15 != null) obj.reward = val15;
                    break;
                case 20:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    {
                        // Levels keep stream order: with an existing levels array of length 4 and
                        // a run of 2 field 20 entries, the result has length 6, and the new Levels
                        // sit at indices 4 and 5.
                        Data.Level[] orig = obj.levels;
                        Data.Level[] val17;
                        int count;
                        var tmp = new List<Data.Level>();
                        int field = source.FieldNumber;
                        do {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            Data.Level item = Read((Data.Level)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            tmp.Add(item);
                        } while (source.TryReadFieldHeader(field));
                        Data.Level[] arr = orig;
                        count = orig == null ? 0 : arr.Length;
                        field = count;
                        val17 = new Data.Level[count + tmp.Count];
                        if (field != 0) orig.CopyTo(val17, 0);
                        tmp.CopyTo(val17, field);
                        val17 = val17;
                        if (val17 != null) obj.levels = val17;
                    }
                    break;
                case 100:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    string val19 = source.ReadString();
                    if (val19 != null) obj.key = val19;
                    break;
                default:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
                    source.SkipField();
                    break;
            }
        }
        if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Package(), source); }
        return obj;
    }
    /// <summary>
    /// Writes each non-null byte array in points as its own length-delimited field 1, with no
    /// nested sub-item. Null elements are dropped, so indices after a null shift down on read, and
    /// a Path with a null points array writes nothing.
    /// </summary>
    private static void Write(Data.Path obj, global::ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(Data.Path))
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data.Path), obj.GetType());
        byte[][] val = obj.points;
        if (val != null) {
            for (int i = 0; i < ((byte[][])val).Length; i++) {
                byte[] val0 = ((byte[][])val)[i];
                if (val0 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteBytes(val0, dest);
            }
        }
    }
    /// <summary>
    /// Field 1 entries are gathered in runs, as in Level's repeated fields, and appended to any
    /// existing points array. This append is why merging into an existing Path through Level's
    /// single Path fields adds points instead of replacing them.
    /// </summary>
    private static Data.Path Read(Data.Path obj, global::ProtoBuf.ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
                case 1:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Path(), source); }
                    {
                        byte[][] orig = obj.points;
                        byte[][] val;
                        int count;
                        var tmp = new List<byte[]>();
                        int field = source.FieldNumber;
                        do {
                            // AppendBytes gets null, so each entry becomes its own new byte array
                            // instead of being concatenated onto an earlier element's bytes.
                            tmp.Add(global::ProtoBuf.ProtoReader.AppendBytes(null, source));
                        } while (source.TryReadFieldHeader(field));
                        byte[][] arr = orig;
                        count = orig == null ? 0 : arr.Length;
                        field = count;
                        val = new byte[count + tmp.Count][];
                        if (field != 0) orig.CopyTo(val, 0);
                        tmp.CopyTo(val, field);
                        val = val;
                        if (val != null) obj.points = val;
                    }
                    break;
                default:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Path(), source); }
                    source.SkipField();
                    break;
            }
        }
        if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Path(), source); }
        return obj;
    }
    /// <summary>
    /// Writes gameData as a single sub-item on field 1, then packageTables (2), editorLevels (6),
    /// tutorialLevels (7) and dailyPuzzleStages (8) as repeated sub-items. packageTables and
    /// editorLevels share the Package element type, and only the field number tells them apart on
    /// the wire.
    /// </summary>
    private static void Write(Data.Root obj, global::ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(Data.Root))
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data.Root), obj.GetType());
        Data.GameData val = obj.gameData;
        if (val != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            var token = global::ProtoBuf.ProtoWriter.StartSubItem(val, dest);
            Write(val, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
        // Each non-null Package is written with its own header and length prefix, and each call
        // recurses down through its Levels.
        Data.Package[] val0 = obj.packageTables;
        if (val0 != null) {
            for (int i = 0; i < ((Data.Package[])val0).Length; i++) {
                Data.Package val1 = ((Data.Package[])val0)[i];
                if (val1 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(val1, dest);
                Write(val1, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }
        Data.Package[] val2 = obj.editorLevels;
        if (val2 != null) {
            for (int i = 0; i < ((Data.Package[])val2).Length; i++) {
                Data.Package val3 = ((Data.Package[])val2)[i];
                if (val3 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(val3, dest);
                Write(val3, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }
        Data.Level[] val4 = obj.tutorialLevels;
        if (val4 != null) {
            for (int i = 0; i < ((Data.Level[])val4).Length; i++) {
                Data.Level val5 = ((Data.Level[])val4)[i];
                if (val5 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(val5, dest);
                Write(val5, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }
        Data.Stage[] val6 = obj.dailyPuzzleStages;
        if (val6 != null) {
            for (int i = 0; i < ((Data.Stage[])val6).Length; i++) {
                Data.Stage val7 = ((Data.Stage[])val6)[i];
                if (val7 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(val7, dest);
                Write(val7, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }
    }
    /// <summary>
    /// gameData merges into any existing GameData instance, and the four arrays append to what they
    /// already hold. Unused field numbers such as 3 to 5 fall to the default case and are skipped.
    /// </summary>
    private static Data.Root Read(Data.Root obj, global::ProtoBuf.ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
                case 1:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), source); }
                    {
                        var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Passing the current gameData means a second field 1 entry updates the
                        // same object instead of replacing it; if gameData is null, a new GameData
                        // is created.
                        Data.GameData val1 = Read(obj.gameData, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                        if (val1 != null) obj.gameData = val1;
                    }
                    break;
                case 2:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), source); }
                    {
                        Data.Package[] orig = obj.packageTables;
                        Data.Package[] val3;
                        int count;
                        var tmp = new List<Data.Package>();
                        int field = source.FieldNumber;
                        do {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            Data.Package item = Read((Data.Package)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            tmp.Add(item);
                        } while (source.TryReadFieldHeader(field));
                        Data.Package[] arr = orig;
                        count = orig == null ? 0 : arr.Length;
                        field = count;
                        val3 = new Data.Package[count + tmp.Count];
                        if (field != 0) orig.CopyTo(val3, 0);
                        tmp.CopyTo(val3, field);
                        val3 = val3;
                        if (val3 != null) obj.packageTables = val3;
                    }
                    break;
                case 6:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), source); }
                    {
                        // Field 6 is decoded by the same Package reader as field 2 but stored in
                        // editorLevels; swapping these field numbers would move entries between
                        // the two arrays.
                        Data.Package[] orig = obj.editorLevels;
                        Data.Package[] val3;
                        int count;
                        var tmp = new List<Data.Package>();
                        int field = source.FieldNumber;
                        do {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            Data.Package item = Read((Data.Package)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            tmp.Add(item);
                        } while (source.TryReadFieldHeader(field));
                        Data.Package[] arr = orig;
                        count = orig == null ? 0 : arr.Length;
                        field = count;
                        val3 = new Data.Package[count + tmp.Count];
                        if (field != 0) orig.CopyTo(val3, 0);
                        tmp.CopyTo(val3, field);
                        val3 = val3;
                        if (val3 != null) obj.editorLevels = val3;
                    }
                    break;
                case 7:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), source); }
                    {
                        // tutorialLevels are Level sub-items held directly on Root, read with the
                        // same Level reader that Package and Stage use.
                        Data.Level[] orig = obj.tutorialLevels;
                        Data.Level[] val6;
                        int count;
                        var tmp = new List<Data.Level>();
                        int field = source.FieldNumber;
                        do {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            Data.Level item = Read((Data.Level)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            tmp.Add(item);
                        } while (source.TryReadFieldHeader(field));
                        Data.Level[] arr = orig;
                        count = orig == null ? 0 : arr.Length;
                        field = count;
                        val6 = new Data.Level[count + tmp.Count];
                        if (field != 0) orig.CopyTo(val6, 0);
                        tmp.CopyTo(val6, field);
                        val6 = val6;
                        if (val6 != null) obj.tutorialLevels = val6;
                    }
                    break;
                case 8:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), source); }
                    {
                        // dailyPuzzleStages are read one Stage at a time, each Stage bringing its
                        // own nested Levels.
                        Data.Stage[] orig = obj.dailyPuzzleStages;
                        Data.Stage[] val9;
                        int count;
                        var tmp = new List<Data.Stage>();
                        int field = source.FieldNumber;
                        do {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            Data.Stage item = Read((Data.Stage)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            tmp.Add(item);
                        } while (source.TryReadFieldHeader(field));
                        Data.Stage[] arr = orig;
                        count = orig == null ? 0 : arr.Length;
                        field = count;
                        val9 = new Data.Stage[count + tmp.Count];
                        if (field != 0) orig.CopyTo(val9, 0);
                        tmp.CopyTo(val9, field);
                        val9 = val9;
                        if (val9 != null) obj.dailyPuzzleStages = val9;
                    }
                    break;
                default:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), source); }
                    source.SkipField();
                    break;
            }
        }
        if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), source); }
        return obj;
    }
    /// <summary>
    /// Writes num on field 1, levels as repeated sub-items on field 2 and key on field 100. No
    /// Stage.Record is written here, so Record values do not appear inside a Stage on the wire.
    /// </summary>
    private static void Write(Data.Stage obj, global::ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(Data.Stage))
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data.Stage), obj.GetType());
        int val1 = obj.num;
        if (val1 != default(int)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(val1, dest);
        }
        Data.Level[] val = obj.levels;
        // Null Level entries are dropped, and each remaining Level is nested with
        // Write(Data.Level), just as in Package and Root.
        if (val != null) {
            for (int i = 0; i < ((Data.Level[])val).Length; i++) {
                Data.Level val2 = ((Data.Level[])val)[i];
                if (val2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(val2, dest);
                Write(val2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }
        string val3 = obj.key;
        if (val3 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(val3, dest);
        }
    }
    /// <summary>
    /// num overwrites, levels append and key is replaced only when non-null. An empty Stage
    /// sub-item yields a new Stage with constructor defaults.
    /// </summary>
    private static Data.Stage Read(Data.Stage obj, global::ProtoBuf.ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
                case 1:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Stage(), source); }
                    int val = source.ReadInt32();
                    obj.num = val;
                    break;
                case 2:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Stage(), source); }
                    {
                        // Same gather-and-append steps as the other Level arrays: a run of field 2
                        // entries goes after any levels already present.
                        Data.Level[] orig = obj.levels;
                        Data.Level[] val0;
                        int count;
                        var tmp = new List<Data.Level>();
                        int field = source.FieldNumber;
                        do {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            Data.Level item = Read((Data.Level)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            tmp.Add(item);
                        } while (source.TryReadFieldHeader(field));
                        Data.Level[] arr = orig;
                        count = orig == null ? 0 : arr.Length;
                        field = count;
                        val0 = new Data.Level[count + tmp.Count];
                        if (field != 0) orig.CopyTo(val0, 0);
                        tmp.CopyTo(val0, field);
                        val0 = val0;
                        if (val0 != null) obj.levels = val0;
                    }
                    break;
                case 100:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Stage(), source); }
                    string val2 = source.ReadString();
                    if (val2 != null) obj.key = val2;
                    break;
                default:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Stage(), source); }
                    source.SkipField();
                    break;
            }
        }
        if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Stage(), source); }
        return obj;
    }
    /// <summary>
    /// Only the subtype check runs and no members are written, so a Record always serializes to
    /// zero bytes.
    /// </summary>
    private static void Write(Data.Stage.Record obj, global::ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(Data.Stage.Record))
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data.Stage.Record), obj.GetType());
    }
    /// <summary>
    /// Every field is skipped, so the result is either the passed-in Record unchanged or a new
    /// Record with constructor defaults.
    /// </summary>
    private static Data.Stage.Record Read(Data.Stage.Record obj, global::ProtoBuf.ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
                default:
                    if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Stage.Record(), source); }
                    source.SkipField();
                    break;
            }
        }
        if (obj == null) { global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Stage.Record(), source); }
        return obj;
    }

    /// <summary>
    /// Returns the index of type in knownTypes and matches exact types only. A type not in the
    /// list, including a subclass of a listed type, gets -1.
    /// </summary>
    protected override int GetKeyImpl(System.Type type) {
        return System.Array.IndexOf(knownTypes, type);
    }
    /// <summary>
    /// Casts value to the type at knownTypes[key] and calls that type's Write; the cast throws
    /// InvalidCastException when value is some other type. A key outside 0 to 8, such as the -1
    /// from GetKeyImpl, writes nothing and returns without an error.
    /// </summary>
    protected override void Serialize(int key, object value, global::ProtoBuf.ProtoWriter dest) {
        switch (key)
        {
            case 0: Write((Data.Cross)value, dest); return;
            case 1: Write((Data.Dot)value, dest); return;
            case 2: Write((Data.GameData)value, dest); return;
            case 3: Write((Data.Level)value, dest); return;
            case 4: Write((Data.Package)value, dest); return;
            case 5: Write((Data.Path)value, dest); return;
            case 6: Write((Data.Root)value, dest); return;
            case 7: Write((Data.Stage)value, dest); return;
            case 8: Write((Data.Stage.Record)value, dest); return;
            default: return;
        }
    }
    /// <summary>
    /// value is the instance to merge into, or null, and is cast to the key's type before Read. For
    /// keys 0 to 8, Read returns that instance or a new one and never null; any other key returns
    /// null without reading from source.
    /// </summary>
    protected override object Deserialize(int key, object value, global::ProtoBuf.ProtoReader source) {
        switch (key)
        {
            case 0: return Read((Data.Cross)value, source);
            case 1: return Read((Data.Dot)value, source);
            case 2: return Read((Data.GameData)value, source);
            case 3: return Read((Data.Level)value, source);
            case 4: return Read((Data.Package)value, source);
            case 5: return Read((Data.Path)value, source);
            case 6: return Read((Data.Root)value, source);
            case 7: return Read((Data.Stage)value, source);
            case 8: return Read((Data.Stage.Record)value, source);
            default: return null;
        }
    }
}
