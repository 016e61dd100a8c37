/*
 * Keeps a list of object-snap points the user has hovered over and turns them into tracking snaps.
 * UpdateActionOsnap is the entry point: it calls UpdateOsnapTrackingList to record or toggle the
 * hovered point, then FindOsnapInTrackingList to build tracking candidates (OsnapDistance) from
 * shown points, extension snaps and any locked extension. Candidates are sorted by their distance
 * keys, and the first is intersected with the others; the first accepted intersection, or else a
 * projection onto the first candidate, is returned as a new TRACK osnap whose CustomData is an
 * OsnapPointTrackData. mActiveOsnap keeps that result between calls, while per-point state lives
 * in OsnapTrackingCustomData objects attached to the snap points. DrawOsnap and
 * DrawAllSelectedCross render crosses, guide lines and a localized distance and angle text from
 * the same data.
 */
using System;
using System.Collections.Generic;
using Render = MiviTro.Render;
using Serialize = MiviTro.Serialize;
using Generics = MiviTro.Generics;
using Geometry = MiviTro.Geometry;
using System.Drawing;

namespace MiviTro.Actions
{
    class OsnapTrackingList : Geometry.OsnapPoints
    {
        /// <summary>
        /// Last TRACK result found by UpdateActionOsnap; it is reset to null at the start of each
        /// update and only set when the resolved osnap carries OsnapPointTrackData.
        /// </summary>
        Geometry.OsnapPoint mActiveOsnap;
        /// <summary>
        /// Passes maxitems and an OsnapTrackingComparer to the base list; the comparer treats two
        /// points at the same world position as equal.
        /// </summary>
        public OsnapTrackingList(int maxitems)
            : base(null, maxitems, 0, 0, (IComparer<Geometry.OsnapPoint>)new OsnapTrackingComparer())
        {

        }
        /// <summary>
        /// Adds the mOsnapView to OsnapTrackingList.
        /// Warning: Drawing is made by BaseAction so is not made here!!
        /// </summary>
        public void UpdateOsnapTrackingList(Geometry.OsnapPoint mOsnapView, BaseAction action, bool canremoveitems = true)
        {
            // Tracking needs the owner's document properties; without an IHasDocument owner
            // nothing is updated.
            Render.IHasDocument owner = action.Owner as Render.IHasDocument;
            if (owner == null) 
                return;
            // When the document's OsnapTrack ON flag is clear, the call returns before touching
            // any entry, so existing istrackactive flags keep their old values.
            if ((owner.DocProperties.OsnapTrack & Geometry.OsnapTrackFlag.ON) == 0) 
                return;
            //
            for (int k = 0; k < this.Count; k++)
            {
                // Every entry other than mOsnapView loses its active flag. This runs even when
                // mOsnapView is null, which is how a null call deactivates all entries.
                if (this[k] != mOsnapView && this[k].CustomData is OsnapTrackingCustomData)
                    ((OsnapTrackingCustomData)this[k].CustomData).istrackactive = false;
            }
            if (mOsnapView == null) return;
            Render.vdRender render = action.Render;
            // Pick rectangle in pixels around the mouse; it decides whether the cursor is on the
            // snap point.
            Rectangle rect = action.GetMousePickRectangle();
            OsnapTrackingCustomData custom = null;
            if (mOsnapView.CustomData is OsnapTrackingCustomData)
                custom = mOsnapView.CustomData as OsnapTrackingCustomData;
            // Only snaps whose Mode has the TRACKS bit take part; all others leave the list
            // unchanged.
            if ((mOsnapView.Mode & Geometry.OsnapMode.TRACKS) != 0)
            {
                // World position projected to GDI pixels so it can be tested against the pixel
                // pick rectangle.
                Point pixpt = render.World2Pixelmatrix.Transform2GDIPoint(mOsnapView.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World));
                if (rect.Contains(pixpt))
                {
                    if (custom != null)
                    {
                        // istrackactive makes one hover count once: while the cursor stays on the
                        // point, each further call returns here instead of toggling trackshow back
                        // and forth.
                        if (custom.istrackactive)
                            return;
                        // With canremoveitems false only a hidden point can be switched on, and a
                        // shown one stays shown. Example: the first hover adds and shows the
                        // point, the cursor leaves (istrackactive becomes false), and the next
                        // hover hides it when removal is allowed.
                        if (canremoveitems || !custom.trackshow)
                        {
                            custom.trackshow = !custom.trackshow;
                            custom.istrackactive = true;
                            return;
                        }
                    }
                    else
                    {
                        // First time under the cursor: the point gets custom data, and a
                        // world-coordinate copy is added that is shown and active at once.
                        custom = new OsnapTrackingCustomData();
                        mOsnapView.CustomData = custom;
                        this.AddItem(mOsnapView.AsWorldOsnap());
                        custom.istrackactive = true;
                        custom.trackshow = true;
                        return;
                    }
                }
                else
                {
                    // Cursor away from a point that already has custom data: only its active flag
                    // is cleared, so the next hover may toggle it again.
                    if (custom != null)
                    {
                        custom.istrackactive = false;
                        return;
                    }
                    else
                    {
                        // A TRACKS snap seen away from the cursor is still recorded, but trackshow
                        // keeps its default false, so the point is not drawn or tracked until it
                        // is hovered.
                        custom = new OsnapTrackingCustomData();
                        mOsnapView.CustomData = custom;
                        this.AddItem(mOsnapView.AsWorldOsnap());
                        custom.istrackactive = false;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the direction from refpoint to curpoint snapped to the nearest multiple of
        /// _ActivePolarTrackAngle counted from baseangle. It returns -1 when the points differ in
        /// z, when they lie within about five pixels of each other, or when the direction is not
        /// close enough to any multiple; callers test the result with &gt;= 0.
        /// </summary>
        static double FindPolarTrackAngle(Geometry.gPoint refpoint, Geometry.gPoint curpoint, double baseangle, double pixSize, double _ActivePolarTrackAngle)
        {
            if (!Geometry.Globals.AreEqualLength(refpoint.z, curpoint.z)) return -1;
            double mAngle = Geometry.Globals.GetAngle(refpoint, curpoint);
            double distance = refpoint.Distance2D(curpoint);
            if (!Geometry.Globals.AreEqual(distance, 0.0, pixSize * 5))
            {
                // The angular tolerance is the angle subtended by 16 pixels at the current
                // distance, so it narrows as the cursor moves away. Example: pixSize 1 and
                // distance 100 give atan(0.16), about 9.1 degrees.
                double mTolerance = Math.Atan((16.0 * pixSize) / distance);
                bool isintrack = false;
                // fix is the offset past the previous multiple of the step. Example: with a step
                // of 90 degrees and an angle of 88, fix is 88; 90 - 88 = 2 is under 9.1, so the
                // second branch rounds up to 90.
                double fix = Geometry.Globals.FixAngle(mAngle - baseangle) % _ActivePolarTrackAngle;
                if (fix < mTolerance)
                {
                    mAngle -= fix;
                    isintrack = true;
                }
                else if (_ActivePolarTrackAngle - fix < mTolerance)
                {
                    mAngle += (_ActivePolarTrackAngle - fix);
                    isintrack = true;
                }
                if (isintrack)
                    return Geometry.Globals.FixAngle(mAngle);
            }
            return -1;
        }
        /// <summary>
        /// Computes a tracking direction off a locked extension snap. For a line it gives the world
        /// angle perpendicular to the line plus a world vector that is perpendicular on screen; for
        /// an arc it gives the radial angle from its center through fromworldpt. Any other object
        /// gives angle 0 and a null viewdir.
        /// </summary>
        static void getProjectionAngleFromExtensionOsnap(Geometry.OsnapPoint osnap, Geometry.gPoint fromworldpt, BaseAction action, out double angle, out Geometry.Vector viewdir)
        {
            angle = 0.0;
            viewdir = null;
            if (osnap.ObjectSnap is Geometry.ISegment)
            {
                Geometry.ISegment oseg = osnap.ObjectSnap as Geometry.ISegment;
                if (oseg is Geometry.ILineSegment)
                {
                    Geometry.ILineSegment lseg = oseg as Geometry.ILineSegment;
                    // Inverse ECS times Object2World takes the segment's stored points into world
                    // coordinates; the same product appears wherever segment geometry is read
                    // below.
                    Geometry.Matrix m = lseg.ECSMatrix.GetInvertion() * osnap.Object2World;
                    Geometry.gPoint startp = m.Transform(lseg.StartPoint);
                    Geometry.gPoint endp = m.Transform(lseg.EndPoint);
                    Geometry.gPoint startpscreen = action.Render.CurrentMatrix.Transform(startp);
                    Geometry.gPoint endpscreen = action.Render.CurrentMatrix.Transform(endp);
                    // The direction is taken on screen through CurrentMatrix and turned a quarter
                    // turn, then View2Worldmatrix maps it back, so the guide looks perpendicular
                    // in the current view.
                    viewdir = new Geometry.Vector(startpscreen.GetAngle(endpscreen) + Geometry.Constants.PiOver2);
                    action.Render.View2Worldmatrix.TransformVector(viewdir, true);
                    // World angle perpendicular to the line; callers store it as sangle.
                    angle = startp.GetAngle(endp) + Geometry.Constants.PiOver2;
                }
                else if (oseg is Geometry.IArcSegment)
                {
                    Geometry.IArcSegment arcseg = oseg as Geometry.IArcSegment;
                    Geometry.gPoint centerp = (arcseg.ECSMatrix.GetInvertion() * osnap.Object2World).Transform(arcseg.Center);
                    angle = centerp.GetAngle(fromworldpt);
                }
            }
            // Normalizes the angle with the default angular tolerance before it is returned, for
            // every branch.
            angle = Geometry.Globals.FixAngle(angle, Geometry.Globals.DefaultAngularEquality, true);
        }
        /// <summary>
        /// Builds an extension candidate for a segment snap and returns in d how far fromworldpt is
        /// from it. For a line, d is the distance to the infinite line through the snap position
        /// along the segment; for an arc whose Z axis is world Z, d is the gap between the point's
        /// distance from the center and the radius. Any other case returns null with d = 0.
        /// </summary>
        static OsnapDistance getOsnapExtensionDistance(Geometry.OsnapPoint osnap, Geometry.gPoint fromworldpt, out double d)
        {
            d = 0.0;
            Geometry.ISegment oseg = osnap.ObjectSnap as Geometry.ISegment;
            if (oseg != null)
            {
                Geometry.gPoint oppt = osnap.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World);
                if (oseg is Geometry.ILineSegment)
                {
                    Geometry.ILineSegment lseg = oseg as Geometry.ILineSegment;
                    Geometry.Matrix m = lseg.ECSMatrix.GetInvertion() * osnap.Object2World;
                    Geometry.gPoint startp = m.Transform(lseg.StartPoint);
                    Geometry.gPoint endp = m.Transform(lseg.EndPoint);
                    double angle = startp.GetAngle(endp);
                    // Second point one unit along the segment direction, defining the infinite
                    // line through the snap position.
                    Geometry.gPoint p2 = oppt.Polar(angle, 1.0);
                    //Here 2d is checked since the ortho point is on 2d using view coords!
                    d = Geometry.Globals.distPointFromLine(fromworldpt, oppt, p2, false);
                    // extlinedir keeps the start-to-end direction so later intersections and
                    // drawing follow the actual line instead of only sangle.
                    return new OsnapDistance() { op = osnap, basePtWorld = oppt, sangle = Geometry.Globals.FixAngle(angle, Geometry.Globals.DefaultAngularEquality, true), isExtension = true, extlinedir = new Geometry.Vector(startp, endp) };
                }
                else if (Geometry.Globals.AreEqual(osnap.Object2World.Zdir.x, 0.0, Geometry.Globals.DefaultVectorEquality) && Geometry.Globals.AreEqual(osnap.Object2World.Zdir.y, 0.0, Geometry.Globals.DefaultVectorEquality))//in the xy plane then calc projection
                {
                    // Only reached when the object's Z axis has zero x and y within tolerance, so
                    // a 2D radius test is meaningful.
                    if (oseg is Geometry.IArcSegment)
                    {
                        Geometry.IArcSegment larc = oseg as Geometry.IArcSegment;
                        Geometry.Matrix m = larc.ECSMatrix.GetInvertion() * osnap.Object2World;
                        Geometry.Vector start = new Geometry.Vector(larc.StartAngle);
                        Geometry.Vector end = new Geometry.Vector(larc.EndAngle);
                        Geometry.Vector radius = new Geometry.Vector(larc.Radius, 0, 0);
                        // Start and end directions and the radius vector go through the same
                        // matrix, so any scaling in Object2World is reflected in r and the angles.
                        m.TransformVector(start, false);
                        m.TransformVector(end, false);
                        m.TransformVector(radius, false);
                        Geometry.gPoint center = m.Transform(larc.Center);
                        double r = radius.Length;

                        double startangle = start.Angle2DDirection();
                        double endangle = end.Angle2DDirection();
                        // Radial distance to the full circle rather than the arc, so the cursor
                        // also counts as near beyond the arc's ends. Example: a point 12 from the
                        // center with r 10 gives d 2.
                        d = Math.Abs(center.Distance3D(fromworldpt) - r);
                        // A positive radius makes isArc true, which selects the arc branches in
                        // intercectWith, getPolar and the drawing code.
                        return new OsnapDistance() { op = osnap, basePtWorld = center, sangle = Geometry.Globals.FixAngle(startangle, Geometry.Globals.DefaultAngularEquality, true), eangle = Geometry.Globals.FixAngle(endangle, Geometry.Globals.DefaultAngularEquality, true), radius = r, isExtension = true };
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Moves pt along the view's Z direction to height z and returns the same, modified
        /// instance; the step factor uses action.MouseLocation.z. When the view direction has no z
        /// component, pt is returned unchanged.
        /// </summary>
        Geometry.gPoint getProjectionPointonZ(Geometry.gPoint pt, double z, BaseAction action)
        {
            Geometry.Vector dir = action.Render.View2Worldmatrix.Zdir;
            if (!Geometry.Globals.AreEqual(dir.z, 0.0, Geometry.Globals.DefaultLinearEquality))
            {
                double zz = z;
                double ff = (zz - action.MouseLocation.z) / dir.z;
                pt.x = ff * dir.x + pt.x;
                pt.y = ff * dir.y + pt.y;
                pt.z = zz;
            }
            return pt;
        }
        /// <summary>
        /// Resolves the snap to use for this mouse position. It returns osnap itself, or the stored
        /// entry equal to it, when nothing tracks; otherwise it returns a new TRACK osnap at an
        /// intersection or projection, with OsnapPointTrackData attached.
        /// </summary>
        public Geometry.OsnapPoint FindOsnapInTrackingList(Geometry.OsnapPoint osnap, BaseAction action)
        {
            // isorth means the ortho or polar constraint is on and a reference point exists, so
            // the line from ReferencePoint through OrthoPoint can serve as a tracking line.
            bool isorth = (action.IsOrthoPointFixed || action.IsPolarTrackOn) && action.ReferencePoint != null;
            // An empty list with no locked extension leaves nothing to track against.
            if (Count == 0 && action.LockOsnapExtension == null) return osnap;
            Rectangle rect = action.GetMousePickRectangle();
            if (osnap != null)
            {
                // A real snap (not EXTENSION) under the cursor wins over tracking, unless an
                // extension is locked.
                if (osnap.Mode != Geometry.OsnapMode.EXTENSION && action.LockOsnapExtension == null && rect.Contains(action.Render.World2Pixelmatrix.Transform2GDIPoint(osnap.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World))))
                    return osnap;
                // Swaps in the first stored entry that osnap.Equals, so later code works with the
                // entry held by the list.
                for (int i = 0; i < this.Count; i++)
                {
                    Geometry.OsnapPoint owop = this[i];
                    if (osnap.Equals(owop))
                    {
                        osnap = owop;
                        break;
                    }
                }
            }
            Render.IHasDocument currentDoc = action.Owner as Render.IHasDocument;

            double polartrackangle = Geometry.Constants.PiOver2; //Default value is user interface's polar track angle
            if (currentDoc != null)
                polartrackangle = currentDoc.DocProperties.PolarTrackAngle;

            double pixelsize = action.Render.PixelSize;
            // Snap tolerance in world units: the scaled pick size in pixels times the world size
            // of one pixel.
            double osnapDistanceTol = pixelsize * action.Render.GlobalProperties.PickSizeScaled;

            // Candidates and their distances are kept in two parallel arrays so the candidates can
            // be sorted by distance below.
            Generics.vdArray<OsnapDistance> osnapDistances = new Generics.vdArray<OsnapDistance>();
            Generics.vdArray<double> distances = new Generics.vdArray<double>();
            OsnapDistance osdist;

            // With a locked extension and a real snap under the cursor, that snap becomes a
            // candidate at distance 0. Its direction comes from the locked extension:
            // perpendicular to a locked line or radial to a locked arc.
            if (action.LockOsnapExtension != null && osnap != null)
                if (osnap.Mode != Geometry.OsnapMode.EXTENSION)
                    if (rect.Contains(action.Render.View2PixelMatrix.Transform2GDIPoint((Geometry.gPoint)osnap)))
                    {
                        //Meaning distance is zero
                        double angle = 0.0;
                        Geometry.Vector dir = null;
                        Geometry.gPoint spworld = osnap.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World);
                        getProjectionAngleFromExtensionOsnap(action.LockOsnapExtension, spworld, action, out angle, out dir);
                        if (angle >= 0)
                        {
                            osnapDistances.AddItem(new OsnapDistance() { op = osnap, basePtWorld = spworld, sangle = angle, extlinedir = dir, isExtension = dir != null });
                            distances.AddItem(0.0);
                        }
                    }
            // Stored points only produce polar candidates when no extension is locked.
            if (action.LockOsnapExtension == null)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    Geometry.OsnapPoint op = this[i];
                    if (op.CustomData is OsnapTrackingCustomData)
                    {
                        OsnapTrackingCustomData oc = op.CustomData as OsnapTrackingCustomData;
                        // Hidden entries (trackshow false) are skipped, so a point that was
                        // recorded but never hovered adds no guide line.
                        if (oc.trackshow)
                        {
                            Geometry.gPoint osw = new Geometry.gPoint(op.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World));
                            Geometry.gPoint ow = action.OrthoPoint;
                            // Angle from the stored point to OrthoPoint, snapped to the document's
                            // polar step measured from 0.
                            double angle = FindPolarTrackAngle(osw, ow, 0.0, pixelsize, polartrackangle);
                            if (angle >= 0)
                            {
                                Geometry.gPoint osw1 = osw.Polar(angle, 1.0);
                                //Here 2d is checked since the ortho point is on 3d!
                                double dist = Geometry.Globals.distPointFromLine(ow, osw, osw1, true);
                                if (dist < osnapDistanceTol)
                                {
                                    osnapDistances.AddItem(new OsnapDistance() { op = op, basePtWorld = osw, sangle = Geometry.Globals.FixAngle(angle, Geometry.Globals.DefaultAngularEquality, true) });
                                    distances.AddItem(dist);
                                }
                            }
                        }
                    }
                }
            }
            // An EXTENSION snap adds its own line or arc candidate when OrthoPoint is within
            // tolerance of it.
            if (osnap != null && osnap.Mode == Geometry.OsnapMode.EXTENSION)
            {
                double d = 0.0;
                osdist = getOsnapExtensionDistance(osnap, action.OrthoPoint, out d);
                if(osdist != null && d < osnapDistanceTol)
                {
                    osnapDistances.AddItem(osdist);
                    distances.AddItem(d);
                }
            }
            //Sort now by distances        
            osnapDistances.SortByKeys(distances.ArrayItems);
            // Synthetic candidate at OrthoPoint, built only in the locked-extension branch; it is
            // used when nothing else was found, or for the last intersection attempt.
            OsnapDistance mSnapOrthoPoint = null;

            // With a locked extension, the lock's own candidate is placed at index 0 so every
            // other candidate is intersected with it.
            if (action.LockOsnapExtension != null)
            {
                double d = 0.0;
                if (osnap != null && osnap.Mode != Geometry.OsnapMode.EXTENSION)
                {
                    Geometry.Vector angdir = null;
                    Geometry.gPoint spworld = osnap.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World);
                    double angle = 0;
                    getProjectionAngleFromExtensionOsnap(action.LockOsnapExtension, spworld, action, out angle, out angdir);
                    osdist = new OsnapDistance() { op = osnap, basePtWorld = spworld, sangle = angle, extlinedir = angdir, isExtension = angdir != null };
                    // The snap under the cursor goes first for now; the locked extension's
                    // candidate inserted below moves it to index 1.
                    osnapDistances.InsertAt(0, osdist);
                    distances.AddItem(0);
                }
                else
                {
                    // No real snap: a NONE-mode point at OrthoPoint with identity matrices becomes
                    // the base of a synthetic tracking line.
                    Geometry.OsnapPoint osdd = new Geometry.OsnapPoint(action.OrthoPoint, Geometry.OsnapMode.NONE, Geometry.Matrix.Identity, Geometry.Matrix.Identity, Geometry.OsnapPoint.PointCoordSystem.World);
                    Geometry.gPoint orthosw = osdd.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World);
                    double angle = 0.0;
                    if (isorth)
                    {
                        // Under ortho or polar, the synthetic line runs from ReferencePoint
                        // through OrthoPoint.
                        angle = action.ReferencePoint.GetAngle(action.OrthoPoint);
                        osdist = new OsnapDistance() { op = osdd, basePtWorld = orthosw, sangle = angle };
                        mSnapOrthoPoint = osdist;
                    }
                    else
                    {
                        Geometry.Vector angdir = null;
                        // Otherwise the synthetic line's direction comes from the locked
                        // extension: perpendicular for a line, radial for an arc.
                        getProjectionAngleFromExtensionOsnap(action.LockOsnapExtension, orthosw, action, out angle, out angdir);
                        if (angle >= 0)
                        {
                            osdist = new OsnapDistance() { op = osdd, basePtWorld = orthosw, sangle = angle, extlinedir = angdir, isExtension = angdir != null };
                            mSnapOrthoPoint = osdist;
                        }

                    }
                    // The synthetic candidate is only added when nothing else was found; otherwise
                    // it is kept for the final branch.
                    if (osnapDistances.Count == 0 && mSnapOrthoPoint != null)
                    {
                        osnapDistances.AddItem(mSnapOrthoPoint);
                        distances.AddItem(0);
                    }
                }
                //Insert the osnap to the first index because we want this to be intersected
                osdist = getOsnapExtensionDistance(action.LockOsnapExtension, action.OrthoPoint, out d);
                // The locked extension's candidate is added whatever d is.
                if (osdist != null)
                {
                    osnapDistances.InsertAt(0, osdist);
                    distances.InsertAt(0, 0);
                }
            }
            if (osnapDistances.Count > 0)
            {
                // b is the leading candidate; with a lock it is the locked extension's own
                // candidate whenever one could be built.
                OsnapDistance b = osnapDistances[0];
                // isextlock is true when b's snap has EXTENSION mode, and it turns off the
                // single-candidate projection below.
                bool isextlock = b.op.Mode == Geometry.OsnapMode.EXTENSION;
                for (int i = 1; i < osnapDistances.Count; i++)
                {
                    OsnapDistance b1 = osnapDistances[i];
                    // Intersects b with each later candidate in order and returns the first
                    // accepted intersection as a TRACK osnap.
                    OsnapPointTrackData d = b.intercectWith(b1, action.OrthoPoint, action);
                    if (d != null)
                    {
                        // Without a lock the intersection must lie within pick tolerance of
                        // OrthoPoint; with a lock any intersection is accepted.
                        if (action.LockOsnapExtension != null || action.OrthoPoint.Distance3D(d.intersection) < osnapDistanceTol)
                        {
                            d.lockedextension = action.LockOsnapExtension;
                            return new Geometry.OsnapPoint(d.intersection, Geometry.OsnapMode.TRACK, Geometry.Matrix.Identity, Geometry.Matrix.Identity, Geometry.OsnapPoint.PointCoordSystem.World) { CustomData = d };
                        }
                    }
                }
                if (!isextlock)
                {
                    // Arc fallback: the arc is extended to the cursor only when the cursor's angle
                    // lies outside the arc's sweep.
                    if (b.isArc)
                    {
                        Geometry.gPoint center = b.basePtWorld;
                        double radius = b.radius;
                        double sangle = b.sangle;
                        double eangle = b.eangle;
                        Geometry.gPoint lineEndWorld = action.OrthoPoint;
                        double angleFromCenter = center.GetAngle(lineEndWorld);
                        // a1 is the arc sweep and a2 the cursor's angle past the start, both
                        // normalized; a2 > a1 means the cursor is outside the arc.
                        double a1 = Geometry.Globals.FixAngle(eangle - sangle);
                        double a2 = Geometry.Globals.FixAngle(angleFromCenter - sangle);
                        if (a2 > a1)
                        {

                            int domin = 0;
                            // par splits the missing part of the circle in half to decide which
                            // end is nearer. Example: sangle 0 and eangle 90 degrees give a1 90
                            // and par 225. A cursor at 180 extends from the end (arc 90 to 180,
                            // domin 1); a cursor at 300 extends before the start (arc 300 to 0,
                            // domin 2).
                            double par = a1 + ((2 * Geometry.Constants.PI - a1) / 2.0);
                            if (a2 < par)
                            {
                                sangle = eangle;
                                eangle = angleFromCenter;
                                domin = 1;
                            }
                            else
                            {
                                eangle = sangle;
                                sangle = angleFromCenter;
                                domin = 2;
                            }
                            // In both cases this is the point on the circle at the cursor's angle,
                            // since that angle was moved into eangle or sangle.
                            Geometry.gPoint sPointArc = center.Polar(domin == 2 ? sangle : eangle, radius);
                            // arcflag records which end was extended, so getPolar can measure arc
                            // lengths from it.
                            OsnapPointTrackData dp = new OsnapPointTrackData() { intersection = sPointArc, op1 = new OsnapDistance() { basePtWorld = center, radius = radius, sangle = Geometry.Globals.FixAngle(sangle, Geometry.Globals.DefaultAngularEquality, true), eangle = Geometry.Globals.FixAngle(eangle, Geometry.Globals.DefaultAngularEquality, true), op = b.op, isExtension = b.isExtension, arcflag = domin } };

                            dp.lockedextension = action.LockOsnapExtension;
                            return new Geometry.OsnapPoint(sPointArc, Geometry.OsnapMode.TRACK, Geometry.Matrix.Identity, Geometry.Matrix.Identity, Geometry.OsnapPoint.PointCoordSystem.World) { CustomData = dp };
                        }
                    }
                    else
                    {
                        // Line fallback: projects OrthoPoint onto the leading candidate's line by
                        // intersecting that line with a perpendicular through OrthoPoint.
                        Geometry.gPoint start = osnapDistances[0].basePtWorld;
                        Geometry.gPoint end = start.Polar(osnapDistances[0].sangle, 1.0);
                        Geometry.gPoint lineEndPoint = action.OrthoPoint;
                        Geometry.gPoint mOrthoPoint = lineEndPoint.Polar(osnapDistances[0].sangle + Geometry.Constants.PiOver2, 1);
                        // Under ortho or polar, the second line runs from ReferencePoint to
                        // OrthoPoint instead, so the result keeps the constrained direction.
                        if (isorth)
                        {
                            lineEndPoint = action.OrthoPoint;
                            mOrthoPoint = action.ReferencePoint;
                        }
                        Geometry.gPoint mResult = new Geometry.gPoint();
                        // A return value of 1 is taken as a found intersection; otherwise
                        // execution falls through to return osnap.
                        if (Geometry.Globals.IntersectionLL2D(start, end, lineEndPoint, mOrthoPoint, mResult) == 1)
                        {
                            OsnapPointTrackData dp = new OsnapPointTrackData() { intersection = mResult, op1 = osnapDistances[0] };
                            dp.lockedextension = action.LockOsnapExtension;
                            return new Geometry.OsnapPoint(mResult, Geometry.OsnapMode.TRACK, Geometry.Matrix.Identity, Geometry.Matrix.Identity, Geometry.OsnapPoint.PointCoordSystem.World) { CustomData = dp };
                        }
                    }
                }
                else if (mSnapOrthoPoint != null)
                {
                    // Locked extension with no other accepted match: it is intersected with the
                    // synthetic line through OrthoPoint.
                    OsnapPointTrackData verti = b.intercectWith(mSnapOrthoPoint, action.OrthoPoint, action);
                    if (verti != null)
                    {
                        verti.lockedextension = action.LockOsnapExtension;
                        return new Geometry.OsnapPoint(verti.intersection, Geometry.OsnapMode.TRACK, Geometry.Matrix.Identity, Geometry.Matrix.Identity, Geometry.OsnapPoint.PointCoordSystem.World) { CustomData = verti };
                    }
                }
            }
            // No tracking result: the snap, possibly replaced by the stored entry, is returned as
            // is.
            return osnap;
        }
        /// <summary>
        /// Returns the first stored entry whose world position projects inside the pick rectangle,
        /// or null when the list is empty or no entry is under the cursor.
        /// </summary>
        public Geometry.OsnapPoint FindOsnapInTrackingAtLocation(BaseAction action)
        {
            if (Count > 0)
            {
                Render.vdRender render = action.Render;
                Rectangle rect = action.GetMousePickRectangle();
                for (int k = 0; k < this.Count; k++)
                {
                    Point pixpt = render.World2Pixelmatrix.Transform2GDIPoint(this[k].GetPosition(Geometry.OsnapPoint.PointCoordSystem.World));
                    if (rect.Contains(pixpt))
                        return this[k];
                }
            }
            return null;
        }
        /// <summary>
        /// Tracking results are recognised only by their OsnapPointTrackData custom data, which
        /// FindOsnapInTrackingList attaches to each TRACK osnap it creates.
        /// </summary>
        public static bool IsOsnapTracking(Geometry.OsnapPoint osnap)
        {
            if (osnap == null) return false;
            return osnap.CustomData is OsnapPointTrackData;
        }
        /// <summary>
        /// Updates the OsnapTrackingList and the active tracking osnap from the action's current osnap.
        /// </summary>
        public void UpdateActionOsnap(BaseAction action)
        {
            // Cleared first, so a call that finds no tracking leaves no earlier result behind.
            this.mActiveOsnap = null;
            Render.IHasDocument currentDoc = action.Owner as Render.IHasDocument;//NOT This.Document(not ready during creation)
            // With tracking switched off in the document, all stored points are dropped; the calls
            // below then produce no candidates unless an extension is locked.
            if (currentDoc != null && (currentDoc.DocProperties.OsnapTrack & Geometry.OsnapTrackFlag.ON) == 0)
                this.RemoveAll();
            // Without action.osnapPoints, the null call only deactivates all entries.
            if (action.osnapPoints == null)
            {
                UpdateOsnapTrackingList(null, action, true);
                this.mActiveOsnap = null;
                return;
            }
            // A stored point under the cursor is preferred over the action's current snap, so
            // hovering it again reaches the toggle logic.
            Geometry.OsnapPoint osnap = FindOsnapInTrackingAtLocation(action);//The mouse is closed to a previous OsnapTrack
            if (osnap == null)
                osnap = action.CurrentOsnap;
            // The list is updated before resolving, so a point hovered for the first time can
            // already track; hiding a point is blocked while an extension is locked.
            UpdateOsnapTrackingList(osnap, action, action.LockOsnapExtension == null);
            osnap = FindOsnapInTrackingList(osnap, action);
            if (IsOsnapTracking(osnap))
            {
                this.mActiveOsnap = osnap;
            }
        }
        /// <summary>
        /// Reading returns the last tracking result; assigning any value, including a non-null one,
        /// only sets the field to null.
        /// </summary>
        public Geometry.OsnapPoint ActiveOsnap
        {
            get { return mActiveOsnap; }
            set { mActiveOsnap = null; }
        }
        /// <summary>
        /// Clears the list
        /// </summary>
        public void Clear(bool clearActiveOsnap = true)
        {
            RemoveAll();
            if(clearActiveOsnap)
                mActiveOsnap = null;
        }

        /// <summary>
        /// Draws the snap marker of a candidate's base point in view space. Candidates with no
        /// snap, or with EXTENSION or NONE mode (extension lines and synthetic ortho points), draw
        /// nothing.
        /// </summary>
        internal void DrawMarkedPointWorld(BaseAction action, OsnapDistance odist)
        {
            if (odist == null || odist.op == null || odist.op.Mode == Geometry.OsnapMode.EXTENSION || odist.op.Mode == Geometry.OsnapMode.NONE)
                return;
            // The base point goes to view coordinates before PushToViewMatrix, then a translation
            // to it is pushed, so the marker is drawn around the origin of the pushed matrix.
            Geometry.gPoint p = action.Render.CurrentMatrix.Transform(odist.basePtWorld);
            action.Render.PushToViewMatrix();
            Geometry.Matrix mat = new Geometry.Matrix();
            mat.TranslateMatrix(p);
            action.Render.PushMatrix(mat);
            action.Render.PushPenstyle(new Render.vdGdiPenStyle(action.Render.GetVisibleColor(action.Render.GlobalProperties.RubberBandColor),
                255, false, 40));
            double dd = action.Render.PixelSize * action.Render.GlobalProperties.OsnapSizeScaled * 0.5;
            if (odist.op != null && odist.op.Mode != Geometry.OsnapMode.EXTENSION)
                action.PureDrawOsnaps(odist.op, action.Render);
            else
                action.Render.DrawBoundBox(null, new MiviTro.Geometry.Box(new Geometry.gPoint(-dd, -dd), new Geometry.gPoint(dd, dd)));
            // The two PopMatrix calls match PushToViewMatrix and PushMatrix; the pen style is
            // popped first, reversing the push order.
            action.Render.PopPenstyle();
            action.Render.PopMatrix();
            action.Render.PopMatrix();
        }


        /// <summary>
        /// Draws a tracking result and returns its description text; for anything that is not a
        /// tracking osnap it draws nothing and returns an empty string.
        /// </summary>
        public string DrawOsnap(Geometry.OsnapPoint op, BaseAction action)
        {
            string infdist = "";
            ActionWrapperRender ren = action.Render;
            if (op == null || !IsOsnapTracking(op))
                return infdist;
            OsnapPointTrackData od1 = op.CustomData as OsnapPointTrackData;
            if (od1 == null)
                return infdist;
            // First of two pen styles pushed in this method; both are popped just before the
            // return.
            ren.PushPenstyle(new Render.vdGdiPenStyle(ren.GlobalProperties.OsnapColor, 255, false, 50));
            // The cross is drawn in view space around the intersection, with half-size d derived
            // from the osnap size in pixels.
            Geometry.gPoint mi = ren.CurrentMatrix.Transform(od1.intersection);
            ren.PushToViewMatrix();
            double d = ren.PixelSize * ren.GlobalProperties.OsnapSizeScaled / 2;
            ren.DrawLine(null, mi + new Geometry.gPoint(-d, -d, 0), mi + new Geometry.gPoint(d, d, 0));
            ren.DrawLine(null, mi + new Geometry.gPoint(d, -d, 0), mi + new Geometry.gPoint(-d, +d, 0));
            // Pops only the view matrix; the osnap-colour pen stays pushed.
            ren.PopMatrix();
            if (od1 != null)
            {
                // Marks the snap each tracking line or arc came from; calls with a null candidate
                // return early.
                DrawMarkedPointWorld(action, od1.op1);
                DrawMarkedPointWorld(action, od1.op2);
            }

            // Guide lines and arcs use a hidden-line pen in the rubber band colour.
            Render.vdGdiPenStyle textpoint = new Render.vdGdiPenStyle(ren.GetVisibleColor(ren.GlobalProperties.RubberBandColor), Render.LineType.DPI_Hidden, 1.0);
            ren.PushPenstyle(textpoint);
            if (od1 != null)
            {
                Geometry.LUnits lu;
                Geometry.AUnits au;
                action.GetUnits(out lu, out au);

                // Localized labels; the text gets one part per candidate, joined with spaces and
                // trimmed at the end.
                string mb = string.Format("{0} ", Serialize.GlobalizedDictionary.Dictionary["Extension"]);
                string mcb = string.Format("< {0} ", Serialize.GlobalizedDictionary.Dictionary["arc"]);
                if (od1.op1 != null)
                {
                    if (od1.op1.isArc)
                    {
                        double start = 0;
                        double end = Geometry.Constants.TwoPI;
                        // start and end begin as a full circle and are adjusted by
                        // FixArcOsnapExtension for this snap and intersection. The text shows the
                        // drawn arc's length, radius times sweep; for example, radius 10 with a
                        // quarter-turn sweep gives about 15.708.
                        BaseAction.FixArcOsnapExtension(od1.op1.op, od1.intersection, ref start, ref end);
                        ren.DrawArc(null, od1.op1.basePtWorld, start, end, od1.op1.radius);
                        infdist += mb;
                        infdist += lu.FormatDecimalPrecision(od1.op1.radius * Geometry.Globals.FixAngle(end - start), (short)4, Geometry.LUnits.LZeroSuppression.DecimalTrailing) + mcb;
                    }
                    else
                    {
                        // The guide line is skipped when the action works from a reference point
                        // that lies on it within 1e-6; otherwise it is drawn.
                        if (((action.ValueTypeProp & BaseAction.valueType.REFPOINT) == 0 || action.ReferencePoint == null || Geometry.Globals.distPointFromLine(action.ReferencePoint, od1.op1.basePtWorld, od1.op1.basePtWorld.Polar(od1.op1.sangle, 1.0), false) - 1.0e-6 > 0))
                        {

                            // Normal case: an infinite guide line. The other branch, for an
                            // extension candidate under a locked extension with a reference point,
                            // draws only the piece from the intersection to the locked line.
                            if (od1.op1.op.Mode != Geometry.OsnapMode.EXTENSION || od1.lockedextension == null || action.ReferencePoint == null)
                            {
                                // The locked extension's own line gets a heavier pen, pushed and
                                // popped around the draw call.
                                if (od1.op1.op == action.LockOsnapExtension)
                                {
                                    Render.vdGdiPenStyle p = new Render.vdGdiPenStyle(ren); p.SetLwWidth(40, null);
                                    ren.PushPenstyle(p);
                                }
                                // Extension candidates follow their stored line direction; all
                                // others follow sangle.
                                if (od1.op1.isExtension && od1.op1.extlinedir != null)
                                    ren.DrawInfinityLine(null, od1.op1.basePtWorld, od1.op1.extlinedir, false);
                                else
                                    ren.DrawInfinityLine(null, od1.op1.basePtWorld, new Geometry.Vector(od1.op1.sangle), false);
                                if (od1.op1.op == action.LockOsnapExtension)
                                    ren.PopPenstyle();
                            }
                            else
                            {
                                // The segment comes from the locked snap, or from the osnap held
                                // in its CustomData when there is one.
                                Geometry.ISegment seg = od1.lockedextension.ObjectSnap as Geometry.ISegment;
                                if (od1.lockedextension.CustomData is Geometry.OsnapPoint)
                                    seg = (od1.lockedextension.CustomData as Geometry.OsnapPoint).ObjectSnap as Geometry.ISegment;
                                if (seg != null && seg is Geometry.ILineSegment)
                                {
                                    Geometry.Matrix m = seg.ECSMatrix.GetInvertion() * od1.lockedextension.Object2World;
                                    Geometry.ILineSegment l = seg as Geometry.ILineSegment;
                                    Geometry.gPoint startp = m.Transform(l.StartPoint);
                                    Geometry.gPoint endp = m.Transform(l.EndPoint);
                                    Geometry.gPoint isp = od1.intersection;
                                    // Draws to the nearer endpoint, except that a CustomData whose
                                    // text is OsnapTrackExtension always uses the start point.
                                    if (isp.Distance3D(startp) < isp.Distance3D(endp) || (od1.lockedextension.CustomData != null && od1.lockedextension.CustomData.ToString() == "OsnapTrackExtension"))
                                        ren.DrawLine(null, isp, startp);
                                    else
                                        ren.DrawLine(null, isp, endp);
                                }
                            }
                        }
                        // Label: either Extension or the localized name of the snap mode, then the
                        // distance from the base point to the intersection and the tracking angle.
                        if (od1.op1.isExtension)
                            infdist += mb;
                        else
                            infdist += Serialize.GlobalizedDictionary.Dictionary.GetEnumValueName(typeof(Geometry.OsnapMode), od1.op1.op.Mode.ToString()) + " ";
                        infdist += lu.FormatDecimalPrecision(od1.op1.basePtWorld.Distance3D(od1.intersection), (short)4, Geometry.LUnits.LZeroSuppression.DecimalTrailing);
                        infdist = infdist + "<" + au.FormatAngle(od1.op1.sangle, au.Precision, Geometry.AUnits.AZeroSuppression.Trailing) + " ";
                    }
                }
                if (od1.op2 != null)
                {
                    if (od1.op2.isArc)
                    {
                        double start = 0;
                        double end = Geometry.Constants.TwoPI;
                        BaseAction.FixArcOsnapExtension(od1.op2.op, od1.intersection, ref start, ref end);
                        ren.DrawArc(null, od1.op2.basePtWorld, start, end, od1.op2.radius);
                        infdist += mb;
                        infdist += lu.FormatDecimalPrecision(od1.op2.radius * Geometry.Globals.FixAngle(end - start), (short)4, Geometry.LUnits.LZeroSuppression.DecimalTrailing) + mcb;
                    }
                    else
                    {
                        // The second candidate's guide runs from its base point to the tracking
                        // result's own position, not to infinity.
                        ren.DrawLine(null, od1.op2.basePtWorld, op.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World));

                        if (od1.op2.isExtension)
                            infdist += mb;
                        else
                            infdist += Serialize.GlobalizedDictionary.Dictionary.GetEnumValueName(typeof(Geometry.OsnapMode), od1.op2.op.Mode.ToString()) + " ";
                        infdist += lu.FormatDecimalPrecision(od1.op2.basePtWorld.Distance3D(od1.intersection), (short)4, Geometry.LUnits.LZeroSuppression.DecimalTrailing);
                        infdist = infdist + "<" + au.FormatAngle(od1.op2.sangle, au.Precision, Geometry.AUnits.AZeroSuppression.Trailing) + " ";
                    }
                }
            }
            // Pops the hidden-line pen and the osnap-colour pen pushed above.
            ren.PopPenstyle();
            ren.PopPenstyle();
            // Trim drops the trailing space that each label part ends with.
            return infdist.Trim();
        }
        /// <summary>
        /// Draws a small plus mark at every shown stored point and skips hidden ones; d is half the
        /// osnap marker size, converted from pixels by PixelSize.
        /// </summary>
        public void DrawAllSelectedCross(Render.vdRender render)
        {
            if (Count == 0) return;
            render.PushPenstyle(new Render.vdGdiPenStyle(render.GetVisibleColor(render.GlobalProperties.RubberBandColor), 255, false, 50));
            double d = render.PixelSize * render.GlobalProperties.OsnapSizeScaled / 2;
            for (int i = 0; i < Count; i++)
            {
                Geometry.OsnapPoint osnap = this[i];
                OsnapTrackingCustomData o = osnap.CustomData as OsnapTrackingCustomData;
                if (o != null && o.trackshow)
                {
                    render.DrawLine(null, (Geometry.gPoint)osnap + new Geometry.gPoint(-d, 0, 0),
                        (Geometry.gPoint)osnap + new Geometry.gPoint(d, 0, 0));
                    render.DrawLine(null, (Geometry.gPoint)osnap + new Geometry.gPoint(0, -d, 0),
                        (Geometry.gPoint)osnap + new Geometry.gPoint(0, d, 0));
                }
            }

            render.PopPenstyle();
        }
        /// <summary>
        /// Equality-only comparer for the base list. It returns 0 for the same reference (including
        /// two nulls) or for equal world positions, and -1 in every other case, so it never reports
        /// greater.
        /// </summary>
        class OsnapTrackingComparer : IComparer<Geometry.OsnapPoint>
        {
            public int Compare(Geometry.OsnapPoint x, Geometry.OsnapPoint y)
            {
                if (x == y) return 0;
                if (x == null) return -1;
                if (y != null && x.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World).Equals(y.GetPosition(Geometry.OsnapPoint.PointCoordSystem.World))) return 0;
                return -1;
            }
        }
        /// <summary>
        /// Per-point state attached as CustomData. trackshow says whether the point produces guide
        /// lines and crosses; istrackactive is true while the cursor rests on the point, so one
        /// hover toggles trackshow only once.
        /// </summary>
        internal class OsnapTrackingCustomData
        {
            public bool istrackactive;
            public bool trackshow;
        }
        /// <summary>
        /// Result of a tracking match: op1 and op2 are the candidates that produced intersection,
        /// with op2 null for a projection onto one line or arc. lockedextension is the locked snap
        /// at the time, if any.
        /// </summary>
        internal class OsnapPointTrackData
        {
            public OsnapDistance op1;
            public OsnapDistance op2;
            public Geometry.gPoint intersection;
            public Geometry.OsnapPoint lockedextension;
            /// <summary>
            /// Returns the point dist along the tracking path, or null for the cases it does not
            /// handle.
            /// </summary>
            public Geometry.gPoint getPolar(Geometry.gPoint sidePoint, double dist)
            {
                if (op2 == null)
                {
                    // Single line: from the base point along extlinedir for extensions, otherwise
                    // along the direction vector of sangle.
                    if (!op1.isArc)
                    {
                        if (op1.isExtension && op1.extlinedir != null)
                            return op1.basePtWorld + (Geometry.gPoint)(op1.extlinedir * dist);
                        return op1.basePtWorld + (Geometry.gPoint)(new Geometry.Vector(op1.sangle) * dist);
                    }
                    else if (op1.isExtension && op1.arcflag != 0)
                    {
                        // Single extended arc: dist is treated as arc length and converted to an
                        // angle measured from the extended end; flag 1 goes forward from sangle,
                        // flag 2 backward from eangle. Example: radius 10 and dist 5 give 0.5
                        // radians.
                        double ff = Geometry.Globals.FixAngle(dist / op1.radius);
                        if (op1.arcflag == 1)
                            ff = Geometry.Globals.FixAngle(op1.sangle + ff);
                        else if (op1.arcflag == 2)
                            ff = Geometry.Globals.FixAngle(op1.eangle - ff);
                        return op1.basePtWorld.Polar(ff, op1.radius);
                    }
                }
                else if (op2.op.Mode == Geometry.OsnapMode.NONE && !op1.isArc)
                {
                    //Active osnap is the NONE so this is a custom osnap (like the ortho or polar custom osnap)
                    Geometry.gPoint startpoint = op1.basePtWorld;//The base point is the active trace start point!
                    // With a locked line, sidePoint is first projected onto the infinite locked
                    // line, and the start point and direction then depend on the lock's CustomData
                    // text.
                    if (lockedextension != null)
                    {
                        if (lockedextension.ObjectSnap != null && lockedextension.ObjectSnap is Geometry.ILineSegment)
                        {
                            Geometry.ILineSegment seg = lockedextension.ObjectSnap as Geometry.ILineSegment;
                            Geometry.Matrix m = seg.ECSMatrix.GetInvertion() * lockedextension.Object2World;
                            startpoint = m.Transform(seg.getStartPoint());
                            Geometry.gPoint endp = m.Transform(seg.getEndPoint());
                            sidePoint = Geometry.Globals.LineNearestTo(startpoint, endp, sidePoint, false, false, false);
                            if (lockedextension.CustomData != null && lockedextension.CustomData.ToString() == "PolarTrackOrthoPointExtension")
                                return startpoint + (Geometry.gPoint)(new Geometry.Vector(startpoint, endp) * dist);
                            else if (lockedextension.CustomData != null && lockedextension.CustomData.ToString() == "OsnapTrackExtension")
                            {
                                return startpoint + (Geometry.gPoint)(new Geometry.Vector(startpoint, sidePoint) * dist);
                            }
                            // By default it measures from whichever locked endpoint is nearer the
                            // projected side point, toward that point.
                            if (sidePoint.Distance2D(startpoint) < sidePoint.Distance2D(endp))
                            {
                                return startpoint + (Geometry.gPoint)(new Geometry.Vector(startpoint, sidePoint) * dist);
                            }
                            else
                                return endp + (Geometry.gPoint)(new Geometry.Vector(endp, sidePoint) * dist);
                        }
                    }
                    else
                    {
                        // Without a lock it measures from the base point along sangle.
                        return startpoint + (Geometry.gPoint)(new Geometry.Vector(op1.sangle) * dist);
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// One tracking candidate: a line through basePtWorld at sangle or along extlinedir, or,
        /// when radius is positive, a circle about basePtWorld whose arc is bounded by sangle and
        /// eangle.
        /// </summary>
        internal class OsnapDistance
        {
            public Geometry.OsnapPoint op;
            public bool isExtension;
            public Geometry.gPoint basePtWorld;
            public Geometry.Vector extlinedir;
            public double sangle;
            public double eangle;
            public double radius; //not zero when is an arc
            public int arcflag;//0: not on an arc, 1: near to sangle on arc,2: near to eangle on arc
            public bool isArc { get { return radius > 0; } }
            /// <summary>
            /// Intersects this candidate with dist2 and returns the match, or null. Mixed pairs are
            /// swapped so the line comes first, and curpt chooses between two intersections.
            /// </summary>
            public OsnapTrackingList.OsnapPointTrackData intercectWith(OsnapDistance dist2, Geometry.gPoint curpt, BaseAction action)
            {
                OsnapDistance od = this;
                bool thisisarc = od.isArc;
                bool otherisarc = dist2.isArc;
                if (!otherisarc && thisisarc)
                {
                    OsnapDistance other = od;
                    od = dist2;
                    dist2 = other;
                    thisisarc = false;
                    otherisarc = true;
                }
                if (!thisisarc && !otherisarc)
                {
                    Render.vdRender ren = action.Render;
                    Geometry.gPoint odbase = od.basePtWorld;
                    Geometry.gPoint odpol1 = odbase.Polar(od.sangle, 1);
                    if (od.isExtension && od.extlinedir != null)
                        odpol1 = odbase + (Geometry.gPoint)od.extlinedir;
                    // When dist2 is a real snap point, the result is its perpendicular foot on
                    // this line rather than a line intersection.
                    if (dist2.op != null && dist2.op.Mode != Geometry.OsnapMode.EXTENSION && dist2.op.Mode != Geometry.OsnapMode.NONE && dist2.op.Mode != Geometry.OsnapMode.TRACK)
                    {
                        Geometry.gPoint p3 = Geometry.Globals.LineNearestTo(odbase, odpol1, dist2.basePtWorld, false, false, false);
                        return new OsnapTrackingList.OsnapPointTrackData() { intersection = p3, op1 = od, op2 = dist2 };
                    }
                    Geometry.gPoint dist2base = dist2.basePtWorld;
                    Geometry.gPoint dist2pol2 = dist2base.Polar(dist2.sangle, 1);
                    if (dist2.isExtension && dist2.extlinedir != null)
                        dist2pol2 = dist2base + (Geometry.gPoint)dist2.extlinedir;

                    Geometry.gPoint result = new Geometry.gPoint();

                    // Both lines are intersected in view coordinates, so lines that only cross on
                    // screen still meet.
                    Geometry.gPoint p11 = ren.CurrentMatrix.Transform(odbase);
                    Geometry.gPoint p22 = ren.CurrentMatrix.Transform(odpol1);
                    Geometry.gPoint d1 = ren.CurrentMatrix.Transform(dist2base);
                    Geometry.gPoint d2 = ren.CurrentMatrix.Transform(dist2pol2);
                    if (Geometry.Globals.IntersectionLL2D(p11, p22, d1, d2, result) == 1)
                    {
                        // For an extension, the result's view-space z is taken from that line at
                        // the found x and y before the point is mapped back to world.
                        if (od.isExtension)
                            Geometry.Globals.getLineZatXY(p11, p22, result);
                        else if (dist2.isExtension)
                            Geometry.Globals.getLineZatXY(d1, d2, result);
                        result = ren.View2Worldmatrix.Transform(result);
                        return new OsnapTrackingList.OsnapPointTrackData() { intersection = result, op1 = od, op2 = dist2 };
                    }
                }
                else if (thisisarc && otherisarc)
                {
                    Geometry.gPoint i1 = new Geometry.gPoint();
                    Geometry.gPoint i2 = new Geometry.gPoint();
                    // Circles are intersected in 2D as full circles; when there are two hits, the
                    // one nearer curpt is chosen.
                    int count = Geometry.Globals.IntersectionCC2D(od.basePtWorld, od.radius, dist2.basePtWorld, dist2.radius, i1, i2);
                    Geometry.gPoint final = null;
                    if (count == 1)
                        final = i1;
                    else if (count == 2)
                    {
                        if (curpt.Distance3D(i1) < curpt.Distance3D(i2))
                            final = i1;
                        else
                            final = i2;
                    }
                    if (final != null)
                        return new OsnapTrackingList.OsnapPointTrackData() { intersection = final, op1 = od, op2 = dist2 };

                }
                else if (!thisisarc && otherisarc)
                {
                    Geometry.gPoint i1 = new Geometry.gPoint();
                    Geometry.gPoint i2 = new Geometry.gPoint();
                    // The line through the base point and a point one unit along sangle is
                    // intersected with the full circle; when there are two hits, the one nearer
                    // curpt is chosen.
                    int count = Geometry.Globals.IntersectionLC2D(od.basePtWorld, od.basePtWorld.Polar(od.sangle, 1), dist2.basePtWorld, dist2.radius, i1, i2);
                    Geometry.gPoint final = null;
                    if (count == 1)
                        final = i1;
                    else if (count == 2)
                    {
                        if (curpt.Distance3D(i1) < curpt.Distance3D(i2))
                            final = i1;
                        else
                            final = i2;
                    }
                    if (final != null)
                        return new OsnapTrackingList.OsnapPointTrackData() { intersection = final, op1 = od, op2 = dist2 };
                }
                return null;
            }
        }
    }
}
