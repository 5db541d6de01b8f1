using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Analysis.TrackerNS;

namespace NeuralInference
{
    /// <summary>
    ///     Contains methods to work with possible classes of detected objects.
    /// </summary>
    public static class ClassMapping
    {
        /// <summary>
        /// Converts the given possible class to the corresponding detection class.
        /// </summary>
        /// <param name="possibleClass">Possible detection class.</param>
        public static DetectionClasses ToDetectionClasses(Gardalor.Analysis.PossibleClasses possibleClass)
        {
            // Only these four values are mapped; any other throws.
            switch (possibleClass)
            {
                case Gardalor.Analysis.PossibleClasses.NoClass:
                    return DetectionClasses.Nothing;
                case Gardalor.Analysis.PossibleClasses.Human:
                    return DetectionClasses.Person;
                case Gardalor.Analysis.PossibleClasses.Vehicle:
                    return DetectionClasses.Vehicle;
                case Gardalor.Analysis.PossibleClasses.Misc:
                    return DetectionClasses.Misc;
                default:
                    throw new ArgumentOutOfRangeException(nameof(possibleClass), possibleClass, null);
            }
        }

        /// <summary>
        /// Returns the possible class of the object and its sub class for the specified output label.
        /// The mappings are as follows.
        /// 1) Human -> Class "person".
        /// 2) Vehicle -> Class "car", "motorbike", "bus", "truck", "train", "bicycle", "large truck".
        /// 3) Misc -> Animal, weapon and bag classes.
        /// 4) NoClass -> Unsupported classes.
        /// </summary>
        public static Tuple<Gardalor.Analysis.PossibleClasses, int> ClassifyLabel(string label)
        {
            // Labels are matched case-sensitively; person is checked first and has no subclass, so
            // its subclass is 0.
            if (label == "person")
                return new Tuple<Gardalor.Analysis.PossibleClasses, int>(Gardalor.Analysis.PossibleClasses.Human, 0);

            var vehicleCategory = GetVehicleCategory(label);
            // 0 from GetVehicleCategory means the label is not a vehicle, so the enums' zero
            // values must not be valid categories.
            if (vehicleCategory != 0)
                return new Tuple<Gardalor.Analysis.PossibleClasses, int>(Gardalor.Analysis.PossibleClasses.Vehicle, (int)vehicleCategory);

            var miscSubClass = GetMiscObjectSubClass(label);
            if (miscSubClass != 0)
                return new Tuple<Gardalor.Analysis.PossibleClasses, int>(Gardalor.Analysis.PossibleClasses.Misc, (int)miscSubClass);

            return new Tuple<Gardalor.Analysis.PossibleClasses, int>(Gardalor.Analysis.PossibleClasses.NoClass, 0);
        }

        /// <summary>
        /// Gets possible vehicle category for the given output label.
        /// </summary>
        public static VehicleCategories GetVehicleCategory(string label)
        {
            switch (label)
            {
                case "car":
                    return VehicleCategories.Car;
                case "truck":
                    return VehicleCategories.Truck;
                case "bus":
                    return VehicleCategories.Bus;
                case "train":
                    return VehicleCategories.Train;
                case "motorbike":
                    // "motorbike" and "bicycle" both map to Motorbike, so the reverse mapping cannot
                    // tell them apart.
                    return VehicleCategories.Motorbike;
                case "bicycle":
                    return VehicleCategories.Motorbike;
                case "large truck":
                    return VehicleCategories.LargeTruck;
                default:
                    // "airplane" and "boat" are in VehicleLabelArray but give 0 here, so
                    // ClassifyLabel reports them as NoClass.
                    return 0;
            }
        }

        /// <summary>
        /// Returns the supported classes depending on the detection classes flags into the labels.
        /// </summary>
        /// <param name="detectionClasses">The detection classes.</param>
        /// <param name="vehicleSubClasses">The vehicle sub classes.</param>
        public static HashSet<string> GetLabels(DetectionClasses detectionClasses, DetectionSubClasses vehicleSubClasses)
        {
            var labels = new HashSet<string>();
            if (detectionClasses.HasFlag(DetectionClasses.Person)) labels.Add("person");

            // The Animal flag alone adds animal labels, while ClassifyLabel reports animals as
            // Misc.
            if (detectionClasses.HasFlag(DetectionClasses.Animal)) labels.UnionWith(AnimalLabels);

            if (detectionClasses.HasFlag(DetectionClasses.Misc))
            {
                labels.UnionWith(BagLabels);
                labels.UnionWith(HandObjectLabels);
            }

            if (detectionClasses.HasFlag(DetectionClasses.Vehicle))
            {
                if (vehicleSubClasses.HasFlag(DetectionSubClasses.Car)) labels.Add("car");

                if (vehicleSubClasses.HasFlag(DetectionSubClasses.Bus)) labels.Add("bus");

                if (vehicleSubClasses.HasFlag(DetectionSubClasses.Truck)) labels.Add("truck");

                if (vehicleSubClasses.HasFlag(DetectionSubClasses.Train)) labels.Add("train");

                // The Motorbike subclass adds only "motorbike", not "bicycle".
                if (vehicleSubClasses.HasFlag(DetectionSubClasses.Motorbike)) labels.Add("motorbike");

                if (vehicleSubClasses.HasFlag(DetectionSubClasses.LargeTruck)) labels.Add("large truck");
            }

            return labels;
        }

        private static MiscObjectsSubClasses GetMiscObjectSubClass(string label)
        {
            if (AnimalLabels.Contains(label))
                return MiscObjectsSubClasses.Animal;

            // Every hand-object label, such as "bottle" or "fork", is reported as Danger.
            if (HandObjectLabels.Contains(label))
                return MiscObjectsSubClasses.Danger;

            if (BagLabels.Contains(label))
                return MiscObjectsSubClasses.Bag;

            return 0;
        }

        public static readonly HashSet<string> AnimalLabels = new HashSet<string>(new[]
         {
            "bird", "cat", "dog", "horse", "sheep", "cow", "elephant", "bear", "zebra", "giraffe"
        });

        public static readonly HashSet<string> HandObjectLabels = new HashSet<string>(new[]
         {
            "knife", "fork", "baseball bat", "bottle", "scissors", "gun"
        });

        public static readonly HashSet<string> BagLabels = new HashSet<string>(new[]
         {
            "suitcase", "backpack", "handbag"
        });

        public static readonly string[] VehicleLabelArray =
            {"car", "motorbike", "bus", "truck", "bicycle", "airplane", "train", "boat", "large truck"};

        /// <summary>
        /// Defined after the three sets it combines; static fields initialize in text order, so
        /// moving it above them would pass null.
        /// </summary>
        private static readonly HashSet<string> MiscObjectLabels = new HashSet<string>(AnimalLabels.Concat(HandObjectLabels).Concat(BagLabels));

        public static readonly HashSet<string> VehicleLabels = new HashSet<string>(VehicleLabelArray);

        public static readonly HashSet<string> AllLabels =
            new HashSet<string>(MiscObjectLabels.Concat(VehicleLabels).Concat(new[] { "person" }));
    }
}
