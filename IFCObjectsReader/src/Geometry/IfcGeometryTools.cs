/*
 * Turns the shape representations of an IFC element into a flat list of extrusion item parameters.
 * GetUnderlyingExtrusionDefinitions tries each representation that is not of the Brep or
 * surface-model type, one at a time. FindSolidFromRepresentation passes each representation item
 * to ParseCsgTree, which unwraps styled and mapped items, walks boolean CSG nodes and appends one
 * parameter object per recognised solid. A difference cutter becomes an opening item whose
 * FatherIndex points at the body it cuts, and a half-space cutter becomes a cut plane on that
 * body. After each item, the shared list is reordered and FatherIndex values are rewritten so that
 * every opening item sits after its father.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using IFCObjectsReader.Data;
using IFCObjectsReader.Tools;
using Tekla.Technology.IfcLib;
using Tekla.Structures.Geometry3d;
using Matrix = Tekla.Structures.Geometry3d.Matrix;

#endregion

namespace IFCObjectsReader.Geometry
{
    /// <summary>
    /// Has no fields. Every list is created by the caller and filled in place, so the methods share
    /// data only through that list and the FatherIndex values stored in its items.
    /// </summary>
    public class IfcGeometryTools
    {
        /// <summary>
        /// Returns true as soon as one representation yields at least one solid, and items then
        /// holds only that representation's parameters. Returns false if there is no
        /// representation, if every candidate fails, or if one throws NullReferenceException.
        /// </summary>
        public bool GetUnderlyingExtrusionDefinitions(out List<ExtrusionItemParameters> items,
            IIfcElement element)
        {
            bool parseResult = false;
            items = new List<ExtrusionItemParameters>();
            if (element.Representation != null && element.Representation.Representations != null)
            {
                foreach (var representation in element.Representation.Representations)
                {
                    // Representations of these two types are never parsed here, however many items
                    // they hold.
                    bool skipFaceted = (representation.RepresentationType.value ==
                                        Constants.BrepRepresentation ||
                                        representation.RepresentationType.value ==
                                        Constants.
                                            SurfaceModelRepresentation);

                    if (!skipFaceted)
                    {
                        try
                        {
                            // Items of a representation that failed are not kept.
                            items.Clear();
                            // A null mapping marks a top-level representation. Mapped items
                            // further down supply their own operator.
                            parseResult = FindSolidFromRepresentation(items, representation, null,
                                element.ObjectPlacement);
                            if (parseResult)
                            {
                                // The first representation that succeeds wins, and later ones are
                                // not examined.
                                break;
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }
                    }
                }
            }
            // Stays false when every attempt failed, because the loop only breaks on success.
            return parseResult;
        }

        /// <summary>
        ///     Method to handle possible separate elements which may same parent polybeam lvl index.
        ///     I.e. ProxyPart objects with Father Polybeam ID which are modified and -fixed to use
        ///     same Father Polybeam. All mod/fix brothers need to be tagged as Polybeam parts.
        ///     Polybeam start point is which ever comes first, from lowest index to highest.
        ///     This means that polyparts should not be spillde with cutting polyparts.
        /// </summary>
        /// <param name="itemList"></param>
        private static void CorrectCuttingPartFatherIndicesForPolybeams(List<ExtrusionItemParameters> itemList)
        {
            // Minimum list position among non-opening items, with -1 meaning none has been found
            // yet.
            int indexOfLowestPoly = -1;
            var brothersIndexList = new List<int>();
            // Positions come from IndexOf, so each item is located by its first equal entry in the
            // list.
            foreach (int item in from item in itemList
                where !item.IsOpeningElement
                select itemList.IndexOf(item))
            {
                brothersIndexList.Add(item);
                if (indexOfLowestPoly > item || indexOfLowestPoly < 0)
                {
                    indexOfLowestPoly = item;
                }
            }
            // With zero or one body, there are no siblings to merge. The list is left untouched
            // and is not reordered here.
            if (brothersIndexList.Count < 2)
            {
                return;
            }
            // Every opening whose father is any body is re-pointed at the lowest-positioned body.
            // For example, with [A, O1→0, B, O2→2], both openings end up with father 0.
            foreach (ExtrusionItemParameters item in itemList)
            {
                var opening = item as OpeningExtrusionItemParameters;
                if (opening != null)
                {
                    int fatherIndex = opening.FatherIndex;
                    if (brothersIndexList.Contains(fatherIndex))
                    {
                        opening.FatherIndex = indexOfLowestPoly;
                    }
                }
            }
            // Reordering rewrites FatherIndex values, so this runs after re-pointing and not
            // before.
            MoveCuttingPartsToEndOfList(itemList);
        }

        /// <summary>
        /// Stable partition: bodies keep their relative order at the front, and openings keep
        /// theirs at the back. For example, [A, O1→0, B, O2→0] becomes [A, B, O1→0, O2→0]. Each
        /// FatherIndex must be a valid position before the move, or the dictionary lookup throws.
        /// </summary>
        private static void MoveCuttingPartsToEndOfList(List<ExtrusionItemParameters> itemList)
        {
            // Snapshot of position to item taken before anything moves, used afterwards to
            // translate old father positions into new ones.
            var indexToItemDict = new SortedDictionary<int, ExtrusionItemParameters>();
            var polyPartList = new List<ExtrusionItemParameters>();
            var cuttingPartList = new List<ExtrusionItemParameters>();
            foreach (ExtrusionItemParameters item in itemList)
            {
                indexToItemDict[itemList.IndexOf(item)] = item;
            }

            foreach (ExtrusionItemParameters item in itemList)
            {
                if (!item.IsOpeningElement)
                {
                    polyPartList.Add(item);
                }
                else
                {
                    cuttingPartList.Add(item);
                }
            }

            // Removing all openings before re-adding them keeps their original relative order.
            foreach (ExtrusionItemParameters item in cuttingPartList)
            {
                itemList.Remove(item);
            }

            foreach (ExtrusionItemParameters item in cuttingPartList)
            {
                itemList.Add(item);
            }

            // The old father position is resolved to its item through the snapshot, and that
            // item's new position is then looked up. Only items of the opening type are rewritten.
            foreach (ExtrusionItemParameters item in cuttingPartList)
            {
                var opening = item as OpeningExtrusionItemParameters;
                if (opening != null)
                {
                    opening.FatherIndex = itemList.IndexOf(indexToItemDict[opening.FatherIndex]);
                }
            }
        }

        /// <summary>
        /// Euclidean length as the square root of the dot product with itself. For example, (3, 4,
        /// 0) gives 5.
        /// </summary>
        private static IfcPositiveLengthMeasure GetVectorLength(Vector vector)
        {
            return (IfcPositiveLengthMeasure) Math.Sqrt(vector.Dot(vector));
        }

        /// <summary>
        /// Parses the mapped source representation with this item's 3D operator as the mapping.
        /// That operator replaces whatever mapping the caller had, and the two are not combined.
        /// Returns false if the target is not a 3D operator or if a null is hit while parsing.
        /// </summary>
        private bool GetMappedSweptArea(List<ExtrusionItemParameters> itemList,
            IIfcMappedItem mapped, IIfcObjectPlacement placement)
        {
            bool retVal = false;
            try
            {
                if (mapped.MappingTarget is IIfcCartesianTransformationOperator3D)
                {
                    retVal = FindSolidFromRepresentation(itemList,
                        mapped.MappingSource.MappedRepresentation,
                        (IIfcCartesianTransformationOperator3D) mapped.MappingTarget, placement);
                }
            }
            catch (NullReferenceException)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Stores the innermost non-derived profile. A parameterized profile also supplies its
        /// Position. For a derived profile, only the outermost operator is stored, and a Position
        /// is taken from the base profile when that profile is parameterized.
        /// </summary>
        private void AddProfile(ExtrusionItemParameters extrItem, IIfcProfileDef sweptArea)
        {
            extrItem.Profile = GetBaseProfile(sweptArea);
            if (sweptArea is IIfcParameterizedProfileDef)
            {
                // When sweptArea is parameterized, it is not derived, so GetBaseProfile returned
                // the same object and this cast holds.
                extrItem.ProfilePosition = ((IIfcParameterizedProfileDef) extrItem.Profile).Position;
            }
            else if (sweptArea is IIfcDerivedProfileDef)
            {
                extrItem.ProfileTransformationOperators = new List<IIfcCartesianTransformationOperator2D>()
                {
                    ((IIfcDerivedProfileDef) sweptArea).Operator
                };
                if (extrItem.Profile is IIfcParameterizedProfileDef)
                {
                    extrItem.ProfilePosition = ((IIfcParameterizedProfileDef) extrItem.Profile).Position;
                }
            }
        }

        /// <summary>
        /// Collects operators from the outermost derived profile inwards, then reverses them so the
        /// base-most one comes first. For example, D1(op a) over D2(op b) over P gives [b, a].
        /// </summary>
        private List<IIfcCartesianTransformationOperator2D> GetProfileTransformationOperators(
            IIfcProfileDef profileDef)
        {
            IIfcProfileDef tmp = profileDef;
            var result = new List<IIfcCartesianTransformationOperator2D>();
            while (tmp is IIfcDerivedProfileDef)
            {
                result.Add(((IIfcDerivedProfileDef) tmp).Operator);
                tmp = ((IIfcDerivedProfileDef) tmp).ParentProfile;
            }
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Follows ParentProfile links until it reaches a profile that is not derived. A null
        /// parent ends the walk and returns null.
        /// </summary>
        private IIfcProfileDef GetBaseProfile(IIfcProfileDef profileDef)
        {
            IIfcProfileDef tmp = profileDef;
            while (tmp is IIfcDerivedProfileDef)
            {
                tmp = ((IIfcDerivedProfileDef) tmp).ParentProfile;
            }
            return tmp;
        }

        /// <summary>
        /// Returns true if any item in the representation parsed, so a single success is enough
        /// even if other items fail. Correction and sorting run over the whole list accumulated so
        /// far after each item, not only over the newly added entries.
        /// </summary>
        private bool FindSolidFromRepresentation(List<ExtrusionItemParameters> itemList,
            IIfcRepresentation reps,
            IIfcCartesianTransformationOperator3D mapping, IIfcObjectPlacement placement)
        {
            bool retVal = false;
            foreach (IIfcRepresentationItem item in reps.Items)
            {
                bool parseResult = ParseCsgTree(itemList, item, mapping, placement, false);
                // Merges sibling bodies' openings onto one father before sorting, because sorting
                // relies on the final FatherIndex values.
                CorrectCuttingPartFatherIndicesForPolybeams(itemList);
                bool sorted = false;
                // ParseCsgTree appends a difference's cutter before its body, so openings can
                // point forward. The loop swaps the first opening whose father lies after it with
                // that father, and repeats until none remains.
                while (!sorted)
                {
                    int swapIndex1 = -1;
                    int swapIndex2 = -1;
                    foreach (ExtrusionItemParameters extItem in itemList)
                    {
                        var openingExtItem = extItem as OpeningExtrusionItemParameters;
                        if (openingExtItem != null)
                        {
                            // swapIndex1 is updated for every opening, but swapIndex2 stays -1
                            // unless a forward reference is found, and SwapCutReferences then
                            // returns false to end the loop.
                            swapIndex1 = itemList.IndexOf(extItem);
                            if (openingExtItem.FatherIndex > swapIndex1)
                            {
                                swapIndex2 = openingExtItem.FatherIndex;
                                break;
                            }
                        }
                    }
                    sorted = !SwapCutReferences(itemList, swapIndex1, swapIndex2);
                }
                if (parseResult)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Swaps the opening at swapIndex1 with its father at swapIndex2, then rewrites the
        /// references to both. For example, [O→2, A, F] becomes [F, A, O→0]. Returns false without
        /// touching anything when either index is -1.
        /// </summary>
        private bool SwapCutReferences(List<ExtrusionItemParameters> itemList, int swapIndex1,
            int swapIndex2)
        {
            if (swapIndex1 == -1 || swapIndex2 == -1)
            {
                return false;
            }
            // Reference positions are gathered before the swap. The opening being moved is
            // excluded from the second list because it is re-pointed separately below.
            var refsToSwapIndex1 = new List<int>();
            var refsToSwapIndex2 = new List<int>();
            foreach (ExtrusionItemParameters item in itemList)
            {
                var openingItem = item as OpeningExtrusionItemParameters;
                if (openingItem != null && openingItem.FatherIndex == swapIndex1)
                {
                    refsToSwapIndex1.Add(itemList.IndexOf(item));
                }

                if (openingItem != null &&
                    openingItem.FatherIndex == swapIndex2 &&
                    itemList.IndexOf(item) != swapIndex1)
                {
                    refsToSwapIndex2.Add(itemList.IndexOf(item));
                }
            }
            ExtrusionItemParameters oldItem1 = itemList[swapIndex1];
            itemList[swapIndex1] = itemList[swapIndex2];
            itemList[swapIndex2] = oldItem1;
            foreach (
                OpeningExtrusionItemParameters item in
                    refsToSwapIndex1.Select(
                        index => itemList[index] as OpeningExtrusionItemParameters)
                        .Where(item => item != null))
            {
                // Children of the item that moved from swapIndex1 follow it to swapIndex2.
                item.FatherIndex = swapIndex2;
            }

            foreach (
                OpeningExtrusionItemParameters item in
                    refsToSwapIndex2.Select(
                        index => itemList[index] as OpeningExtrusionItemParameters)
                        .Where(item => item != null))
            {
                // Children of the father follow it to its new position at swapIndex1.
                item.FatherIndex = swapIndex1;
            }

            // After the swap, the moved opening sits at swapIndex2, and its father now sits at
            // swapIndex1.
            var oldOpeningItem2 = itemList[swapIndex2] as OpeningExtrusionItemParameters;
            if (oldOpeningItem2 != null)
            {
                oldOpeningItem2.FatherIndex = swapIndex1;
            }
            return true;
        }

        /// <summary>
        /// Appends the solids it finds to itemList. When it succeeds, the last appended item is the
        /// body of this subtree, and callers rely on that to pick it up with itemList[Count - 1].
        /// </summary>
        private bool ParseCsgTree(List<ExtrusionItemParameters> itemList, IIfcRepresentationItem item,
            IIfcCartesianTransformationOperator3D mapping,
            IIfcObjectPlacement placement, bool isOpening)
        {
            bool parseResult = true;
            // Style wrappers can be nested, so unwrapping repeats until a styled item is no longer
            // found.
            while (item is IIfcStyledItem)
            {
                item = ((IIfcStyledItem) item).Item;
            }

            if (!(item is IIfcGeometricRepresentationItem))
            {
                if (item is IIfcMappedItem)
                {
                    return GetMappedSweptArea(itemList, (IIfcMappedItem) item, placement);
                }
                parseResult = false;
            }

            ExtrusionItemParameters extItem = null;
            ExtrusionItemParameters cutItem = null;
            IfcCutPlane cutPlaneItem = null;
            var booleanResult = item as IIfcBooleanResult;
            if (booleanResult != null)
            {
                // The cutter is parsed first with isOpening set to true, so it and all its parts
                // are appended as openings before the body. This is why
                // FindSolidFromRepresentation has to re-sort the list.
                if (booleanResult.Operator == IfcBooleanOperator.DIFFERENCE)
                {
                    switch (booleanResult.SecondOperand.type)
                    {
                        case IfcBooleanOperandType.SelectType.IIfcBooleanResult:
                            parseResult = ParseCsgTree(itemList, booleanResult.SecondOperand.sIfcBooleanResult,
                                mapping, placement, true);
                            if (parseResult)
                            {
                                // For a nested difference, the last item appended is that
                                // subtree's body, because its cutter was appended earlier.
                                cutItem = itemList[itemList.Count - 1];
                            }
                            break;
                        case IfcBooleanOperandType.SelectType.IIfcSolidModel:
                            // Extrusion-type solids are tried first. A cutter that fits no type
                            // leaves cutItem null, so the result reports false when a body was
                            // found.
                            if (SetIfcExtrusionItemParameters(itemList,
                                booleanResult.SecondOperand.sIfcSolidModel,
                                mapping, placement, true))
                            {
                                cutItem = itemList[itemList.Count - 1];
                            }
                            else if (SetIfcBrepCutItemParameters(itemList,
                                booleanResult.SecondOperand.sIfcSolidModel, mapping,
                                placement, true))
                            {
                                cutItem = itemList[itemList.Count - 1];
                            }
                            break;
                        case IfcBooleanOperandType.SelectType.IIfcHalfSpaceSolid:
                            // A half-space adds nothing to the list and is later attached to the
                            // body as a cut plane.
                            cutPlaneItem = new IfcCutPlane
                            {
                                Source = booleanResult.SecondOperand.sIfcHalfSpaceSolid
                            };
                            break;
                    }

                    // The body keeps the caller's isOpening flag, so a body nested inside a cutter
                    // is itself an opening.
                    switch (booleanResult.FirstOperand.type)
                    {
                        case IfcBooleanOperandType.SelectType.IIfcBooleanResult:
                            parseResult = ParseCsgTree(itemList, booleanResult.FirstOperand.sIfcBooleanResult,
                                mapping, placement, isOpening);
                            if (parseResult)
                            {
                                extItem = itemList[itemList.Count - 1];
                            }
                            break;
                        case IfcBooleanOperandType.SelectType.IIfcSolidModel:
                            if (SetIfcExtrusionItemParameters(itemList,
                                booleanResult.FirstOperand.sIfcSolidModel,
                                mapping, placement, isOpening))
                            {
                                extItem = itemList[itemList.Count - 1];
                            }
                            break;
                    }
                }
                else if (booleanResult.Operator == IfcBooleanOperator.UNION)
                {
                    // For a union, extItem ends up as the last part appended from either operand.
                    ParseUnionOperator(ref extItem, ref itemList, ref parseResult, booleanResult, mapping,
                        placement, isOpening);
                }
            }
            else
            {
                // Anything that is not a boolean result goes straight to the solid converters,
                // which return false and append nothing for unknown types.
                return SetIfcExtrusionItemParameters(itemList, item, mapping, placement, isOpening);
            }

            // This final check decides the result and overrides any value set while the operands
            // were parsed. A body is required in every successful case, and any other boolean
            // operator leaves extItem null and returns false.
            if (extItem != null && cutPlaneItem != null)
            {
                extItem.CutPlanes.Add(cutPlaneItem);
            }
            else if (extItem != null && cutItem != null && cutItem.IsOpeningElement)
            {
                ((OpeningExtrusionItemParameters) cutItem).FatherIndex = itemList.IndexOf(extItem);
            }
            else if (extItem != null && cutItem == null)
            {
                parseResult = true;
            }
            else
            {
                parseResult = false;
            }
            return parseResult;
        }

        /// <summary>
        /// Both operands are appended as separate items. part becomes the last item from the second
        /// operand if that succeeded, and otherwise from the first. Half-space operands are ignored
        /// here.
        /// </summary>
        private void ParseUnionOperator(ref ExtrusionItemParameters part,
            ref List<ExtrusionItemParameters> itemList, ref bool parseResult,
            IIfcBooleanResult booleanResult, IIfcCartesianTransformationOperator3D mapping,
            IIfcObjectPlacement placement, bool isOpening)
        {
            switch (booleanResult.FirstOperand.type)
            {
                case IfcBooleanOperandType.SelectType.IIfcBooleanResult:
                    // Nested union operands keep the caller's isOpening flag, as direct solids do.
                    parseResult = ParseCsgTree(itemList, booleanResult.FirstOperand.sIfcBooleanResult,
                        mapping, placement, isOpening);
                    if (parseResult)
                    {
                        part = itemList[itemList.Count - 1];
                    }
                    break;
                case IfcBooleanOperandType.SelectType.IIfcSolidModel:
                    if (SetIfcExtrusionItemParameters(itemList,
                        booleanResult.FirstOperand.sIfcSolidModel, mapping, placement,
                        isOpening))
                    {
                        part = itemList[itemList.Count - 1];
                    }
                    break;
            }
            switch (booleanResult.SecondOperand.type)
            {
                case IfcBooleanOperandType.SelectType.IIfcBooleanResult:
                    parseResult = ParseCsgTree(itemList, booleanResult.SecondOperand.sIfcBooleanResult,
                        mapping, placement, isOpening);
                    if (parseResult)
                    {
                        part = itemList[itemList.Count - 1];
                    }
                    break;
                case IfcBooleanOperandType.SelectType.IIfcSolidModel:

                    if (SetIfcExtrusionItemParameters(itemList,
                        booleanResult.SecondOperand.sIfcSolidModel, mapping, placement,
                        isOpening))
                    {
                        part = itemList[itemList.Count - 1];
                    }
                    break;
            }
        }

        /// <summary>
        /// Appends a faceted Brep as an opening-type item carrying the isOpening flag. Any other
        /// item type appends nothing and returns false.
        /// </summary>
        private bool SetIfcBrepCutItemParameters(List<ExtrusionItemParameters> itemList,
            IIfcRepresentationItem item, IIfcCartesianTransformationOperator3D mapping,
            IIfcObjectPlacement placement, bool isOpening)
        {
            if (item is IIfcFacetedBrep)
            {
                var extruItem = new OpeningExtrusionItemParameters(placement, mapping, item)
                {
                    IsOpeningElement = isOpening
                };
                itemList.Add(extruItem);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only after appending exactly one item at the end of the list. Callers read
        /// that item back with itemList[Count - 1]. Opening-type objects are created only when
        /// isOpening is set, except for faceted Breps, which always use the opening type.
        /// </summary>
        private bool SetIfcExtrusionItemParameters(List<ExtrusionItemParameters> itemList,
            IIfcRepresentationItem item,
            IIfcCartesianTransformationOperator3D mapping, IIfcObjectPlacement placement,
            bool isOpening)
        {
            if (item is IIfcRevolvedAreaSolid)
            {
                ExtrusionItemParameters extrItem = isOpening
                    ? new OpeningExtrusionItemParameters(placement, mapping, item)
                    : new ExtrusionItemParameters(placement, mapping, item);

                var revolved = (IIfcRevolvedAreaSolid) item;
                extrItem.Axis = revolved.Axis;
                extrItem.Angle = revolved.Angle.value;
                extrItem.Position = revolved.Position;
                extrItem.IsOpeningElement = isOpening;
                AddProfile(extrItem, revolved.SweptArea);
                itemList.Add(extrItem);
                return true;
            }
            if (item is IIfcSectionedSpine)
            {
                var sectionedItem =
                    new SectionedItemParameters(placement, mapping, item)
                    {
                        Curve = ((IIfcSectionedSpine)item).SpineCurve
                    };
                List<IIfcProfileDef> profiles = ((IIfcSectionedSpine)item).CrossSections;
                List<IIfcAxis2Placement3D> profilePositions =
                    ((IIfcSectionedSpine)item).CrossSectionPositions;
                // A spine needs at least one cross-section and one position. Otherwise nothing is
                // appended.
                if (profiles.Count <= 0 || profilePositions.Count <= 0)
                {
                    return false;
                }
                SectionedItemParameters extrItem = sectionedItem;
                extrItem.AxisDir = profilePositions[0].Axis;
                extrItem.Location = profilePositions[0].Location;
                // With exactly two positions, the length is the distance between their locations,
                // and each location needs three coordinates. For example, (0, 0, 0) to (0, 0,
                // 3000) gives 3000. Any other count leaves the length unset.
                if (profilePositions.Count == 2)
                {
                    var coords = profilePositions[0].Location.Coordinates;
                    List<IfcLengthMeasure> headDirCoords = profilePositions[1].Location.Coordinates;
                    var dirVector = new Vector(headDirCoords[0].value - coords[0].value,
                        headDirCoords[1].value - coords[1].value,
                        headDirCoords[2].value - coords[2].value);
                    extrItem.ExtrusionLength = GetVectorLength(dirVector);
                    extrItem.SpineDirection = profilePositions[0].RefDirection;
                }
                // Only the first cross-section becomes the profile.
                AddProfile(sectionedItem, profiles[0]);
                itemList.Add(sectionedItem);
                return true;
            }

            if (item is IIfcFacetedBrep)
            {
                var extrItem = new OpeningExtrusionItemParameters(placement, mapping, item);
                extrItem.IsOpeningElement = isOpening;
                itemList.Add(extrItem);
                return true;
            }
            if (item is IIfcExtrudedAreaSolid)
            {
                ExtrusionItemParameters extrItem = isOpening
                    ? new OpeningExtrusionItemParameters(placement, mapping, item)
                    : new ExtrusionItemParameters(placement, mapping, item);
                var extrAreaSolid = (IIfcExtrudedAreaSolid) item;
                extrItem.Position = extrAreaSolid.Position;

                extrItem.ExtrusionDirection = extrAreaSolid.ExtrudedDirection;
                extrItem.ExtrusionLength = extrAreaSolid.Depth;
                extrItem.IsOpeningElement = isOpening;
                AddProfile(extrItem, extrAreaSolid.SweptArea);
                itemList.Add(extrItem);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Casts the database result to the container type directly, so a result of any other type
        /// throws InvalidCastException.
        /// </summary>
        public EntityContainer<IIfcBuildingElement> FindAllBuildingElements(IfcDatabaseAPI db)
        {
            return (EntityContainer<IIfcBuildingElement>) db.GetAllEntitiesByType(
                        IfcEntityType.IifcBuildingElement, true);
        }
    }
}
