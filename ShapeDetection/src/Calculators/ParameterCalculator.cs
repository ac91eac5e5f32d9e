/*
 * Sends a detected profile to the calculator for its shape family, chosen by the detected
 * profile's shape, and returns that calculator's success flag. Each call builds a fresh
 * calculator, so no state is kept between profiles, and all results land in the profile data
 * passed in. The innerShape flag only matters for hollow rectangles.
 */
using ShapeDetection.Data;

namespace ShapeDetection.Calculators
{
    public sealed class ParameterCalculator
    {
        public static bool GetProfileParameters(ProfileShapeData shapeData, DetectedProfileData profileData, bool innerShape)
        {
            // Only the profile data is checked for null; shapeData is passed on as it is.
            if (profileData == null)
            {
                return false;
            }

            // Circle, CircleHollow, Unknown and any value outside the listed cases fall to the
            // default and report failure.
            switch (profileData.ProfileShape)
            {
                case ProfileShape.I1:
                case ProfileShape.I2:
                case ProfileShape.I3:
                case ProfileShape.I4:
                case ProfileShape.I5:
                case ProfileShape.I6:
                case ProfileShape.I7:
                case ProfileShape.I8:
                    return GetIshapeParameters(shapeData, profileData);

                case ProfileShape.L1:
                case ProfileShape.L2:
                case ProfileShape.L3:
                case ProfileShape.L4:
                    return GetLshapeParameters(shapeData, profileData);

                case ProfileShape.U1:
                case ProfileShape.U2:
                case ProfileShape.U3:
                case ProfileShape.U4:
                case ProfileShape.U5:
                case ProfileShape.U6:
                    return GetUshapeParameters(shapeData, profileData);

                case ProfileShape.Rectangle:
                    return GetRectangleShapeParameters(shapeData, profileData);

                case ProfileShape.RectangleHollow1:
                case ProfileShape.RectangleHollow2:
                    // Hollow rectangles are calculated in two passes, one on the inner polygon and
                    // one on the outer, chosen by innerShape.
                    return GetRectangleHollowShapeParameters(shapeData, profileData, innerShape);

                case ProfileShape.T1:
                case ProfileShape.T2:
                    return GetTshapeParameters(shapeData, profileData);

                default:
                    return false;
            }
        }


        private static bool GetIshapeParameters(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            IshapeParameterCalculator calculator = new IshapeParameterCalculator();
            return calculator.Calculate(shapeData, profileData);
        }

        private static bool GetLshapeParameters(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            LshapeParameterCalculator calculator = new LshapeParameterCalculator();
            return calculator.Calculate(shapeData, profileData);
        }

        private static bool GetUshapeParameters(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            UshapeParameterCalculator calculator = new UshapeParameterCalculator();

            // The U variant is picked from shapeData.ProfileShape, not from the detected profile's
            // shape used in the outer switch. U5 and U6 have their own methods, and every other
            // value, including non-U ones, takes the general Calculate.
            switch (shapeData.ProfileShape)
            {
                case ProfileShape.U5:
                        return calculator.CalculateU5(shapeData, profileData);
                case ProfileShape.U6:
                        return calculator.CalculateU6(shapeData, profileData);
                        default:
                        return calculator.Calculate(shapeData, profileData);

            }
        }

        private static bool GetTshapeParameters(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            TshapeParameterCalculator calculator = new TshapeParameterCalculator();
            return calculator.Calculate(shapeData, profileData);
        }

        private static bool GetRectangleShapeParameters(ProfileShapeData shapeData, DetectedProfileData profileData)
        {
            RectangleShapeParameterCalculator calculator = new RectangleShapeParameterCalculator();
            return calculator.Calculate(shapeData, profileData);
        }

        private static bool GetRectangleHollowShapeParameters(ProfileShapeData shapeData, DetectedProfileData profileData, bool innerShape)
        {
            RectangleHollowShapeParameterCalculator calculator = new RectangleHollowShapeParameterCalculator();
            return calculator.Calculate(shapeData, profileData, innerShape);
        }
    }
}
