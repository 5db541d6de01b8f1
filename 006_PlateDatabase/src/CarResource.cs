/*
 * Serves one car record, identified by a Guid fixed at construction, with read, full replacement
 * and removal. Every verb looks the record up through the base class's recognition database and
 * answers a missing id with a not-found error. Put and Delete first call EnsureCanEditDatabase.
 * Put then parses the JSON body and validates the plate through CheckCarUniqueness. It builds a
 * fresh CarRecord carrying the same Id, writes it back, and returns the request object updated
 * with the stored values.
 */
using System;
using System.Linq;
using Gardalor.Rest.Exceptions;
using Framework;
using PlateRecognition.Common;
using PlateRecognition.Server.Rest.JsonObjects;

namespace PlateDatabase
{
    internal class CarResource : ModuleRequestHandlerBase
    {
        public CarResource(
            ICarLookup plateRecognitionProxy,
            IJsonSerializer jsonSerializer,
            Guid carId)
            : base(plateRecognitionProxy)
        {
            _jsonSerializer = jsonSerializer;
            _carId = carId;
        }

        public override object Get()
        {
            var car = GetRecognitionDatabase().GetRecord(_carId);
            if (car == null)
            {
                throw new RestNotFoundException($"The car with id \"{_carId}\" doesn't exist in base");
            }

            // The owner's three name parts sit flat on the record and are regrouped here into a
            // nested Owner object. Groups are reduced to their ids.
            return new DetailedCarPlateDescription()
            {
                Id = car.Id,
                ExternalId = car.ExternalId,
                ExternalSysId = car.ExternalSysId,
                ExternalOwnerId = car.ExternalOwnerId,
                LicensePlateNumber = car.LicensePlateNumber,
                ModificationTimeUtc = car.ModificationTimeUtc,
                AdditionalInfo = car.AdditionalInfo,
                Model = car.CarModel,
                Color = car.CarColor,
                Owner = new CarOwnerDescription()
                {
                    OwnerFirstName = car.CarOwnerFirstName,
                    OwnerSecondName = car.CarOwnerSecondName,
                    OwnerThirdName = car.CarOwnerThirdName
                },
                Groups = car.Groups.Select(carGroup => new GroupId()
                {
                    Id = carGroup.Id
                })
            };
        }

        public override object Put(string requestContent)
        {
            EnsureCanEditDatabase();
            DetailedCarPlateDescription carPlateDescription;
            try
            {
                carPlateDescription = _jsonSerializer.ParseContent<DetailedCarPlateDescription>(requestContent);
            }
            catch (Exception)
            {
                throw new RestParsingException("error in the request body.");
            }

            var carDatabase = GetRecognitionDatabase();
            var car = carDatabase.GetRecord(_carId);
            if (car == null)
            {
                throw new RestNotFoundException($"The car with id \"{_carId}\" doesn't exist in base");
            }

            // Passing the car's own Id lets an unchanged plate pass the duplicate check.
            CheckCarUniqueness(carPlateDescription.LicensePlateNumber, carId: car.Id);

            var allGroups = carDatabase.GetAllGroups();
            // A new record replaces the stored one instead of the fetched one being edited. Every
            // field left out of the body is therefore cleared: nulls become empty strings, and a
            // missing Owner clears all three name parts through the null-conditional access.
            var updatedCar = new CarRecord()
            {
                Id = car.Id,
                ExternalId = carPlateDescription.ExternalId ?? string.Empty,
                ExternalSysId = carPlateDescription.ExternalSysId ?? string.Empty,
                ExternalOwnerId = carPlateDescription.ExternalOwnerId ?? string.Empty,
                LicensePlateNumber = carPlateDescription.LicensePlateNumber ?? string.Empty,
                AdditionalInfo = carPlateDescription.AdditionalInfo ?? string.Empty,
                CarModel = carPlateDescription.Model ?? string.Empty,
                CarColor = carPlateDescription.Color ?? string.Empty,
                CarOwnerFirstName = carPlateDescription.Owner?.OwnerFirstName ?? string.Empty,
                CarOwnerSecondName = carPlateDescription.Owner?.OwnerSecondName ?? string.Empty,
                CarOwnerThirdName = carPlateDescription.Owner?.OwnerThirdName ?? string.Empty,
                Groups = ModuleRequestHandlerBase.FilterGroupsByIds(allGroups, carPlateDescription.Groups)
            };
            carDatabase.UpdateRecord(updatedCar);

            // The response copies back the normalized stored values and the ModificationTimeUtc
            // read after UpdateRecord. Groups is rebuilt from updatedCar, so it shows the list
            // FilterGroupsByIds kept rather than the ids sent.
            carPlateDescription.Id = updatedCar.Id;
            carPlateDescription.ExternalId = updatedCar.ExternalId;
            carPlateDescription.ExternalSysId = updatedCar.ExternalSysId;
            carPlateDescription.ExternalOwnerId = updatedCar.ExternalOwnerId;
            carPlateDescription.Owner = new CarOwnerDescription()
            {
                OwnerFirstName = updatedCar.CarOwnerFirstName,
                OwnerSecondName = updatedCar.CarOwnerSecondName,
                OwnerThirdName = updatedCar.CarOwnerThirdName
            };
            carPlateDescription.AdditionalInfo = updatedCar.AdditionalInfo;
            carPlateDescription.Groups = updatedCar.Groups.Select(carGroup => new GroupId()
            {
                Id = carGroup.Id
            }).ToList();
            carPlateDescription.ModificationTimeUtc = updatedCar.ModificationTimeUtc;
            return carPlateDescription;
        }

        public override void Delete()
        {
            EnsureCanEditDatabase();
            var carDatabase = GetRecognitionDatabase();
            var car = carDatabase.GetRecord(_carId);
            if (car == null)
            {
                throw new RestNotFoundException($"The car with id \"{_carId}\" doesn't exist in base");
            }
            carDatabase.RemoveRecord(_carId);
        }

        /// <summary>
        /// Rejects a null or empty plate, a plate longer than 64 characters, and a plate already
        /// held by a record with a different Id. For example, updating car X with plate "AB123"
        /// passes if only X holds that plate, but fails if car Y also does.
        /// </summary>
        private void CheckCarUniqueness(string licensePlateNumber, Guid carId)
        {
            if (string.IsNullOrEmpty(licensePlateNumber))
            {
                throw new RestParsingException("license plate number required in request body.");
            }

            if (licensePlateNumber.Length > 64)
            {
                throw new RestParsingException("Maximum count of characters for the LicensePlateNumber parameter is 64");
            }

            // Every record is loaded and compared in memory with plain string equality, with no
            // trimming or case folding.
            var isLicensePlateNumberExist = GetRecognitionDatabase().GetAllRecords()
                .Any(record => record.LicensePlateNumber == licensePlateNumber && record.Id != carId);
            if (isLicensePlateNumberExist)
            {
                throw new RestParsingException("similar license plate number cannot be added to the car database.");
            }
        }

        private readonly IJsonSerializer _jsonSerializer;
        private readonly Guid _carId;
    }
}
