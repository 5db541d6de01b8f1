/*
 * Builds and runs Firebird stored procedures that find track elements whose movement crosses a
 * search line. Create chooses between two variants. One reads TRACKELEMENT alone; the other also
 * joins linked motion objects and returns their DATA blob. The procedure must exist in the
 * database before the select text is run, which InstallProcedure ensures. GetSqlCmdSelectGroup
 * turns search parameters into that select with every value inlined except the channel, which the
 * caller binds as @srcid. Subclasses supply the script, call format, procedure name and the event
 * type whose rows they read.
 */
using System;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.RealTimeFrameProviding;
using FirebirdSql.Data.FirebirdClient;
namespace ArchiveStorage
{
    public abstract class TrackSearchProvider
    {
        protected abstract string CommandFormat { get; }

        /// <summary>
        /// withIndexData selects the variant that also returns the motion-object DATA blob.
        /// </summary>
        public static TrackSearchProvider Create(bool withIndexData)
        {
            if (withIndexData) return new IndexedTrackSearchProvider();
            return new SimpleTrackSearchProvider();
        }

        /// <summary>
        /// The script is CREATE OR ALTER, so running it again replaces the procedure instead of
        /// failing.
        /// </summary>
        public void InstallProcedure(FbCommand command, Guid archiveId, ArchiveTable table)
        {
            command.CommandText = CreateScript;
            command.ExecuteNonQuery();
        }

        public abstract string ProcedureName { get; }

        /// <summary>
        /// GUID of the event type read by the variant: TrackElementExEvent for the indexed one,
        /// TrackElementEvent for the simple one.
        /// </summary>
        public abstract Guid EventTypeId { get; }

        /// <summary>
        /// Only the indexed variant has index data; the base returns null.
        /// </summary>
        public virtual byte[] GetIndexData(TrackElementEvent trackElement)
        {
            return null;
        }

        /// <summary>
        /// Full procedure text that InstallProcedure runs as one statement.
        /// </summary>
        protected abstract string CreateScript { get; }

        /// <summary>
        /// The procedure call for a search: the searched area (line X1,Y1-X2,Y2), any direction, the
        /// time range in ticks from fromTime, the number of elements, and the position and size limits,
        /// all in library units (0..65000 of the frame side). The channel goes in as @srcid.
        /// </summary>
        public string GetSqlCmdSelectGroup(Gardalor.Archiving.InteractiveSearch.InteractiveSearchParams searchParams, DateTime fromTime)
        {
            // Maps a frame fraction to 0..65000, clamping and truncating: 0.5 gives 32500,
            // 0.123456 gives 8024, 1.2 gives 65000 and -0.1 gives 0.
            Func<double, int> lib = v => (int)Math.Min(Math.Max(v * 65000.0, 0.0), 65000.0);
            // The place rectangle enters as a line from its top-left to its bottom-right corner,
            // so the crossing test runs along that diagonal, not over the area. Direction 0 turns
            // off the procedure's direction filter. The fixed 0..65000 position limits pass any
            // element whose box lies within the frame. Invariant culture keeps the text
            // independent of the thread's locale.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, CommandFormat,
                lib(searchParams.place.Left), lib(searchParams.place.Top), lib(searchParams.place.Right), lib(searchParams.place.Bottom),
                0, fromTime.Ticks, searchParams.toTime.Ticks, searchParams.objectsNum,
                0, 65000, 0, 65000,
                lib(searchParams.minSizeW), lib(searchParams.maxSizeW), lib(searchParams.minSizeH), lib(searchParams.maxSizeH));
        }
    }

    /// <summary>
    /// Keeps only track elements linked through TRACKMOLINK to a motion object with the same
    /// timestamp, and returns that object's DATA.
    /// </summary>
    internal class 
        
        IndexedTrackSearchProvider : TrackSearchProvider
    {
        protected override string CommandFormat
        {
            get
            {
                return
                    @"select * from FINDTRACKSWITHINDEXDATA({0}, {1}, {2}, {3}, {4}, {5}, {6}, @srcid, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15});";
            }
        }

        public override string ProcedureName
        {
            get
            {
                return "FINDTRACKSWITHINDEXDATA";
            }
        }

        protected override string CreateScript
        {
            get
            {
                // The procedure orders the corner pairs into the search line's bounding box. For
                // each element in the time, source, size and position range, it tests whether the
                // step from (x,y) to (xnext,ynext) crosses line X1,Y1-X2,Y2. A strict box-overlap
                // check comes first. Z is the cross product of the two directions, and Ua and Ub
                // both in 0..1 mean the segments meet; with Z = 0 only collinear segments count.
                // Direction > 0 drops Z > 0 and direction < 0 drops Z < 0. No order is imposed,
                // and output stops once ELEMCOUNT rows are suspended.
                return @"
CREATE OR ALTER PROCEDURE FINDTRACKSWITHINDEXDATA (
    X1 Integer,
    Y1 Integer,
    X2 Integer,
    Y2 Integer,
    DIRECTION Integer,
    T0 Bigint,
    TK Bigint,
    SOURCEID Char(16) CHARACTER SET OCTETS,
    ELEMCOUNT Integer,
    X_MIN Integer,
    X_MAX Integer,
    Y_MIN Integer,
    Y_MAX Integer,
    W_MIN Integer,
    W_MAX Integer,
    H_MIN Integer,
    H_MAX Integer )
RETURNS (
    TIMESTMPRES Bigint,
    SRCIDRES Char(16) CHARACTER SET OCTETS,
    COMMENTRES Blob sub_type 1,
    ALARMRES Integer,
    TRACKIDRES Char(16) CHARACTER SET OCTETS,
    TIMERES Bigint,
    XRES Integer,
    YRES Integer,
    WRES Integer,
    HRES Integer,
    XNEXTRES Integer,
    YNEXTRES Integer,
    WNEXTRES Integer,
    HNEXTRES Integer,
    DATA Blob sub_type 0,
    FILEPOSRES Bigint,
    FILEIDRES Char(16) CHARACTER SET OCTETS )
AS
declare variable rq_minx int;
declare variable rq_maxx int;
declare variable rq_miny int;
declare variable rq_maxy int;

declare variable minx int;
declare variable maxx int;
declare variable miny int;
declare variable maxy int;

declare variable trackIDres_t CHAR(16) CHARACTER SET OCTETS;
declare variable firsttime_t bigint;
declare variable x_t int;
declare variable y_t int;
declare variable w_t int;
declare variable h_t int;
declare variable xnext_t int;
declare variable ynext_t int;
declare variable wnext_t int;
declare variable hnext_t int;

declare variable timestmp_t bigint;
declare variable srcId_t CHAR(16) CHARACTER SET OCTETS;
declare variable comment_t BLOB SUB_TYPE 1 SEGMENT SIZE 80 CHARACTER SET UTF8;
declare variable alarm_t INTEGER;
declare variable filePos_t bigint;
declare variable fileid_t CHAR(16) CHARACTER SET OCTETS;


declare variable timestmp_mo bigint;
declare variable srcId_mo CHAR(16) CHARACTER SET OCTETS;
declare variable comment_mo BLOB SUB_TYPE 1 SEGMENT SIZE 80 CHARACTER SET UTF8;
declare variable alarm_mo INTEGER;
declare variable filePos_mo bigint;
declare variable fileid_mo CHAR(16) CHARACTER SET OCTETS;

declare variable id_mo CHAR(16) CHARACTER SET OCTETS;
declare variable trackid_mo CHAR(16) CHARACTER SET OCTETS;
declare variable left_mo double precision;
declare variable top_mo double precision;
declare variable right_mo double precision;
declare variable bottom_mo double precision;

declare variable data_mo BLOB SUB_TYPE 0;


declare variable Z double precision;
declare variable Ca double precision;
declare variable Cb double precision;
declare variable Ua double precision;
declare variable Ub double precision;

declare variable flag int;
declare variable resCount int;

begin

resCount = 0;

if(x1 > x2) then
begin
rq_minx = x2;
rq_maxx = x1;
end
else
begin
rq_minx = x1;
rq_maxx = x2;
end

if(y1 > y2) then
begin
rq_miny = y2;
rq_maxy = y1;
end
else
begin
rq_miny = y1;
rq_maxy = y2;
end

for select distinct te.TIMESTMP, te.SRCID, te.COMMENT, te.ALARM,
         te.ID, te.FIRSTTIME, te.x, te.y, te.w, te.h, te.xnext, te.ynext, te.wnext, te.hnext, mo.DATA        
        FROM TRACKELEMENT te , TRACKMOLINK tmol, MOTIONOBJECTS mo
        where (te.TIMESTMP >= :t0) AND (te.TIMESTMP <= :tk) AND (te.SRCID = (:sourceID)) AND
            (te.w >= :w_min) AND (te.w <= :w_max) AND (te.h >= :h_min) AND (te.h <= :h_max) AND
            (te.x-te.w/2 >= :x_min) AND (te.y-te.h/2 >= :y_min) AND (te.x+te.w/2 <= :x_max) AND (te.y+te.h/2 <= :y_max)
            and te.ID=tmol.TRACKID and mo.ID=tmol.MOTIONOBJECTID and mo.TIMESTMP=te.TIMESTMP
        into
        :timestmp_t, :srcId_t, :comment_t, :alarm_t,
        :trackIDres_t, :firsttime_t, :x_t,:y_t,:w_t,:h_t, :xnext_t, :ynext_t, :wnext_t, :hnext_t,
        :data_mo       

    do
    begin

    if(x_t > xnext_t) then
    begin
    minx = xnext_t;
    maxx = x_t;
    end
    else
    begin
    minx = x_t;
    maxx = xnext_t;
    end
    
    if(y_t > ynext_t) then
    begin
    miny = ynext_t;
    maxy = y_t;
    end
    else
    begin
    miny = y_t;
    maxy = ynext_t;
    end
        flag = 0;
    
        if (minx < rq_maxx AND maxx > rq_minx AND miny < rq_maxy AND maxy > rq_miny)  THEN
        begin
            Z = (ynext_t - y_t)*(x2 - x1) - (xnext_t - x_t)*(y2 - y1);
            Ca = (xnext_t - x_t)*(y1 - y_t) - (ynext_t - y_t)*(x1 - x_t);
            Cb = (x2 - x1)*(y1 - y_t) - (y2 - y1)*(x1 - x_t);

            if( Z = 0 ) THEN
            begin
                if(Ca = 0 AND Cb = 0) THEN
                begin
                    flag = 1;
                end
            end
            else
            begin
                Ua = Ca/Z;
                Ub = Cb/Z;

                if( (0 <= Ua) AND (Ua <= 1) AND (0 <= Ub) AND (Ub <= 1) ) THEN
                begin
                    flag = 1;
                end
            end
        end

        if(flag = 1) THEN
        begin
            if(direction > 0 AND Z > 0) THEN
            begin
                flag = 0;
            end
            else if(direction < 0 AND Z < 0) THEN
            begin
                flag = 0;
            end
        end

        if(flag = 1) THEN
        begin
            timestmpRes =  timestmp_t;
            srcIdRes = srcId_t;
            commentRes = comment_t;
            alarmRes = alarm_t;
            filePosRes = filePos_t;
            fileidRes = fileid_t;
            
            trackIDres = trackIDres_t;
            timeRes = firsttime_t;
            xres = x_t;
            yres = y_t;
            wres = w_t;
            hres = h_t;
            xNextRes = xnext_t;
            yNextRes = ynext_t;
            wNextRes = wnext_t;
            hNextRes = hnext_t;
                       
            data = data_mo;
            
            resCount = resCount + 1;
            
            suspend;
        end

        if(resCount = (:elemcount))   then
        begin
        exit;
        end
    end
end;";
            }
        }

        /// <summary>
        /// These rows are TrackElementExEvent, the type GetIndexData casts to.
        /// </summary>
        public override Guid EventTypeId
        {
            get
            {
                return typeof (TrackElementExEvent).GUID;
            }
        }

        public override byte[] GetIndexData(TrackElementEvent trackElement)
        {
            // The cast throws InvalidCastException for a plain TrackElementEvent, so only elements
            // read with this variant's event type may be passed.
            return ((TrackElementExEvent) (trackElement)).IndexData;
        }
    }

    /// <summary>
    /// Reads TRACKELEMENT alone; its result rows carry no DATA column.
    /// </summary>
    internal class 
        
        SimpleTrackSearchProvider : TrackSearchProvider
    {
        protected override string CommandFormat
        {
            get
            {
                return
                    @"select * from FINDTRACKS({0}, {1}, {2}, {3}, {4}, {5}, {6}, @srcid, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15});";
            }
        }

        public override string ProcedureName
        {
            get
            {
                return "FINDTRACKS";
            }
        }

        protected override string CreateScript
        {
            get
            {
                // Same crossing test without the join. Example: line (0,0)-(100,0) and a step from
                // (50,-10) to (50,10) give Z = 2000, Ca = 1000 and Cb = 1000, so Ua = Ub = 0.5 and
                // the element is returned unless direction is positive. Because the box check is
                // strict, a step that only touches a horizontal line at an endpoint is rejected.
                return @"

create or alter  procedure FindTracks (x1 int, y1 int, x2 int, y2 int, direction int, t0 bigint,  tk bigint,
    sourceID CHAR(16) CHARACTER SET OCTETS, elemcount int,
    x_min int, x_max int, y_min int, y_max int,
    w_min int, w_max int, h_min int, h_max int)
returns
    (timestmpRes bigint, srcIdRes CHAR(16) CHARACTER SET OCTETS,
      commentRes BLOB SUB_TYPE 1 SEGMENT SIZE 80 CHARACTER SET UTF8,
         alarmRes int,
    trackIDres CHAR(16) CHARACTER SET OCTETS, timeRes bigint,
        xres int, yres int, wres int, hres int,
        xNextRes int, yNextRes int, wNextRes int, hNextRes int,
        filePosRes bigint, fileidRes CHAR(16) CHARACTER SET OCTETS)
as

declare variable rq_minx int;
declare variable rq_maxx int;
declare variable rq_miny int;
declare variable rq_maxy int;

declare variable minx int;
declare variable maxx int;
declare variable miny int;
declare variable maxy int;

declare variable trackIDres_t CHAR(16) CHARACTER SET OCTETS;
declare variable firsttime_t bigint;
declare variable x_t int;
declare variable y_t int;
declare variable w_t int;
declare variable h_t int;
declare variable xnext_t int;
declare variable ynext_t int;
declare variable wnext_t int;
declare variable hnext_t int;

declare variable timestmp_t bigint;
declare variable srcId_t CHAR(16) CHARACTER SET OCTETS;
declare variable comment_t BLOB SUB_TYPE 1 SEGMENT SIZE 80 CHARACTER SET UTF8;
declare variable alarm_t INTEGER;
declare variable filePos_t bigint;
declare variable fileid_t CHAR(16) CHARACTER SET OCTETS;


declare variable Z double precision;
declare variable Ca double precision;
declare variable Cb double precision;
declare variable Ua double precision;
declare variable Ub double precision;

declare variable flag int;
declare variable resCount int;

begin
xres = -1; yres = -1; wres = -1; hres = -1;
resCount = 0;

if(x1 > x2) then
begin
rq_minx = x2;
rq_maxx = x1;
end
else
begin
rq_minx = x1;
rq_maxx = x2;
end

if(y1 > y2) then
begin
rq_miny = y2;
rq_maxy = y1;
end
else
begin
rq_miny = y1;
rq_maxy = y2;
end

for select TIMESTMP, SRCID, COMMENT, ALARM,
         ID, FIRSTTIME, x, y, w, h, xnext, ynext, wnext, hnext
        from trackelement
        where (TIMESTMP >= :t0) AND (TIMESTMP <= :tk) AND (SRCID = (:sourceID)) AND
            (w >= :w_min) AND (w <= :w_max) AND (h >= :h_min) AND (h <= :h_max) AND
            (x-w/2 >= :x_min) AND (y-h/2 >= :y_min) AND (x+w/2 <= :x_max) AND (y+h/2 <= :y_max)
        into
        :timestmp_t, :srcId_t, :comment_t, :alarm_t,
        :trackIDres_t, :firsttime_t, :x_t,:y_t,:w_t,:h_t, :xnext_t, :ynext_t, :wnext_t, :hnext_t

    do
    begin

    if(x_t > xnext_t) then
    begin
    minx = xnext_t;
    maxx = x_t;
    end
    else
    begin
    minx = x_t;
    maxx = xnext_t;
    end
    
    if(y_t > ynext_t) then
    begin
    miny = ynext_t;
    maxy = y_t;
    end
    else
    begin
    miny = y_t;
    maxy = ynext_t;
    end
        flag = 0;
    
        if (minx < rq_maxx AND maxx > rq_minx AND miny < rq_maxy AND maxy > rq_miny)  THEN
        begin
            Z = (ynext_t - y_t)*(x2 - x1) - (xnext_t - x_t)*(y2 - y1);
            Ca = (xnext_t - x_t)*(y1 - y_t) - (ynext_t - y_t)*(x1 - x_t);
            Cb = (x2 - x1)*(y1 - y_t) - (y2 - y1)*(x1 - x_t);

            if( Z = 0 ) THEN
            begin
                if(Ca = 0 AND Cb = 0) THEN
                begin
                    flag = 1;
                end
            end
            else
            begin
                Ua = Ca/Z;
                Ub = Cb/Z;

                if( (0 <= Ua) AND (Ua <= 1) AND (0 <= Ub) AND (Ub <= 1) ) THEN
                begin
                    flag = 1;
                end
            end
        end

        if(flag = 1) THEN
        begin
            if(direction > 0 AND Z > 0) THEN
            begin
                flag = 0;
            end
            else if(direction < 0 AND Z < 0) THEN
            begin
                flag = 0;
            end
        end

        if(flag = 1) THEN
        begin
            timestmpRes =  timestmp_t;
            srcIdRes = srcId_t;
            commentRes = comment_t;
            alarmRes = alarm_t;
            filePosRes = filePos_t;
            fileidRes = fileid_t;
            trackIDres = trackIDres_t;
            timeRes = firsttime_t;
            xres = x_t;
            yres = y_t;
            wres = w_t;
            hres = h_t;
            xNextRes = xnext_t;
            yNextRes = ynext_t;
            wNextRes = wnext_t;
            hNextRes = hnext_t;
            resCount = resCount + 1;
            suspend;
        end

        if(resCount = (:elemcount))   then
        begin
        exit;
        end
    end
end;";
            }
        }

        public override Guid EventTypeId
        {
            get
            {
                return typeof(TrackElementEvent).GUID;
            }
        }
    }
}
