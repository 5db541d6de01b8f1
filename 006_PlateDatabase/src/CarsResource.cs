/*
 * Serves the car collection: listing records with optional filtering and paging, and adding a new
 * record. Get turns the filter, offset and portion query parameters into a filtered sequence from
 * the recognition database, pages it, and maps the page to short descriptions with paging totals.
 * Post checks edit permission, parses the JSON body, and validates the plate against every
 * existing record. It then builds and stores a new CarRecord and returns the request object
 * refilled with the stored values.
 */
using System;
using System.Linq;
using Gardalor.Rest.Exceptions;
using Framework;
using PlateRecognition.Common;
using PlateRecognition.Server.Rest.JsonObjects;

namespace PlateDatabase
{
    internal class CarsResource : ModuleRequestHandlerBase
    {
        public CarsResource(ICarLookup plateRecognitionProxy, IJsonSerializer jsonSerializer) :
            base(plateRecognitionProxy)
        {
            _jsonSerializer = jsonSerializer;
        }

        public override object Get()
        {
            var carsDatabase = GetRecognitionDatabase();
            var filter = GetQueryParameters().GetFilter();

            IFilter<CarRecord> filterCarRecord;
            // Without a filter parameter, an empty CompositeFilter is passed instead of a parsed
            // one.
            if (!string.IsNullOrEmpty(filter))
            {
                filterCarRecord = FilterFactory.ParseCarFilters(filter);
            }
            else
            {
                filterCarRecord = new CompositeFilter<CarRecord>();
            }
            var sequenceCarRecords = carsDatabase.GetRecords(filterCarRecord);
            // Offset defaults to 0 and portion to 1000, and the extension methods reject negative
            // values. For example, ?offset=20&portion=10 leads to Page(20, 10) over the filtered
            // sequence.
            var offset = GetQueryParameters().GetOffset();
            var portion = GetQueryParameters().GetPortion();
            var collection = new Paginator<CarRecord>(sequenceCarRecords);
            var packet = collection.Page(offset, portion);
            return ConvertToClientObject(packet);
        }
        public override object Post(string requestContent)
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
            var groups = carDatabase.GetAllGroups();
            // This runs before the record is built, so LicensePlateNumber below needs no
            // empty-string fallback: a null or empty plate has already thrown.
            CheckCarUniqueness(carPlateDescription.LicensePlateNumber);
            // Id is not set here. The response reads it from carInfo after AddRecord.
            var carInfo = new CarRecord()
            {
                ExternalId = carPlateDescription.ExternalId ?? string.Empty,
                ExternalSysId = carPlateDescription.ExternalSysId ?? string.Empty,
                ExternalOwnerId = carPlateDescription.ExternalOwnerId ?? string.Empty,
                CarColor = carPlateDescription.Color ?? string.Empty,
                CarModel = carPlateDescription.Model ?? string.Empty,
                CarOwnerFirstName = carPlateDescription.Owner?.OwnerFirstName ?? string.Empty,
                CarOwnerSecondName = carPlateDescription.Owner?.OwnerSecondName ?? string.Empty,
                CarOwnerThirdName = carPlateDescription.Owner?.OwnerThirdName ?? string.Empty,
                AdditionalInfo = carPlateDescription.AdditionalInfo ?? string.Empty,
                Groups = ModuleRequestHandlerBase.FilterGroupsByIds(groups, carPlateDescription.Groups),
                LicensePlateNumber = carPlateDescription.LicensePlateNumber
            };
            carDatabase.AddRecord(carInfo);

            // Null optional fields in the response are replaced by the empty strings actually
            // stored. Groups is rebuilt from the record, so it mirrors what FilterGroupsByIds
            // kept.
            carPlateDescription.Id = carInfo.Id;
            carPlateDescription.ExternalId = carInfo.ExternalId;
            carPlateDescription.ExternalSysId = carInfo.ExternalSysId;
            carPlateDescription.ExternalOwnerId = carInfo.ExternalOwnerId;
            carPlateDescription.Color = carInfo.CarColor;
            carPlateDescription.Model = carInfo.CarModel;
            carPlateDescription.Owner = new CarOwnerDescription()
            {
                OwnerFirstName = carInfo.CarOwnerFirstName,
                OwnerSecondName = carInfo.CarOwnerSecondName,
                OwnerThirdName = carInfo.CarOwnerThirdName
            };
            carPlateDescription.AdditionalInfo = carInfo.AdditionalInfo;
            carPlateDescription.ModificationTimeUtc = carInfo.ModificationTimeUtc;
            carPlateDescription.Groups = carInfo.Groups.Select(carGroup => new GroupId()
            {
                Id = carGroup.Id
            }).ToList();

            return carPlateDescription;
        }
        /// <summary>
        /// Builds the list payload with summary fields only per car (no owner, model, color or
        /// groups), plus the offset, portion and total count reported by the page.
        /// </summary>
        private static CarsPlatesPortion ConvertToClientObject(PagedResult<CarRecord> packet)
        {
            var carPlateDescriptions = packet.GetItems().Select(carRecord => new ShortCarPlateDescription()
            {
                Id = carRecord.Id,
                ExternalId = carRecord.ExternalId,
                ExternalSysId = carRecord.ExternalSysId,
                ExternalOwnerId = carRecord.ExternalOwnerId,
                LicensePlateNumber = carRecord.LicensePlateNumber,
                AdditionalInfo = carRecord.AdditionalInfo,
                ModificationTimeUtc = carRecord.ModificationTimeUtc
            });
            return new CarsPlatesPortion()
            {
                Offset = packet.GetOffset(),
                Portion = packet.GetPortion(),
                TotalCount = packet.GetTotalCount(),
                Plates = carPlateDescriptions
            };
        }
        /// <summary>
        /// Runs the same checks as the single-car resource but has no Id to exclude, since a new
        /// car cannot match itself. Any existing record with an equal plate string blocks the
        /// insert.
        /// </summary>
        private void CheckCarUniqueness(string licensePlateNumber)
        {
            if (string.IsNullOrEmpty(licensePlateNumber))
            {
                throw new RestParsingException("license plate number required in request body.");
            }

            if (licensePlateNumber.Length > 64)
            {
                throw new RestParsingException("Maximum count of characters for the LicensePlateNumber parameter is 64");
            }

            var isLicensePlateNumberExist = GetRecognitionDatabase().GetAllRecords().Any(record => record.LicensePlateNumber == licensePlateNumber);
            if (isLicensePlateNumberExist)
            {
                throw new RestParsingException("similar license plate number cannot be added to the car database.");
            }
        }
        private readonly IJsonSerializer _jsonSerializer;
    }
}
