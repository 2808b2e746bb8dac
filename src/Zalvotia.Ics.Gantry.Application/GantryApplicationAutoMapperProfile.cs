/*
 * Registers the AutoMapper maps between the module's entities, their DTOs and their event objects
 * (Etos). Create/update DTOs map onto entities with MemberList.Destination, so validation would
 * check the entity's members rather than the DTO's. Read DTOs ignore name fields such as
 * ClientName and NodeName, which stay at their defaults unless set after mapping.
 */
using AutoMapper;
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Clients.Dtos;
using Zalvotia.Ics.Gantry.Clients.Etos;
using Zalvotia.Ics.Gantry.Faces;
using Zalvotia.Ics.Gantry.Faces.Dtos;
using Zalvotia.Ics.Gantry.Records;
using Zalvotia.Ics.Gantry.Records.Dtos;
using Zalvotia.Ics.Gantry.Records.Etos;

namespace Zalvotia.Ics.Gantry;

public class GantryApplicationAutoMapperProfile : Profile
{
    public GantryApplicationAutoMapperProfile()
    {
        CreateMap<GantryCurrentRecord, GantryCurrentRecordDto>();
        // ClientName is not mapped, so callers that need it must fill it after mapping.
        CreateMap<GantryRecord, GantryRecordDto>()
            .ForMember(x => x.ClientName, ops => ops.Ignore());
        CreateMap<GantryRecord, GantryRecordEto>();
        
        CreateMap<CreateUpdateGantryCurrentRecordDto, GantryCurrentRecord>(MemberList.Destination);
        // Id is ignored so mapping a create/update DTO never overwrites the record's key; the
        // current-record map above does not ignore it.
        CreateMap<CreateUpdateGantryCurrentRecordDto, GantryRecord>(MemberList.Destination)
            .ForMember(desc => desc.Id, options => options.Ignore());

        CreateMap<GantryClient, GantryClientDto>();
        CreateMap<GantryClient, GantryClientEto>();
        CreateMap<CreateUpdateGantryClientDto, GantryClient>(MemberList.Destination);
        
        // SpecialNo and Phone are not taken from the face record and remain default after mapping.
        CreateMap<GantryFaceRecord, GantryFaceRecordDto>()
            .ForMember(x => x.SpecialNo, options => options.Ignore())
            .ForMember(x => x.Phone, options => options.Ignore());
        CreateMap<CreateUpdateGantryFaceRecordDto, GantryFaceRecord>(MemberList.Destination);
        
        CreateMap<GantryAlarmRecord, GantryAlarmRecordDto>()
            .ForMember(x => x.ClientName, ops => ops.Ignore());
        
        CreateMap<GantryAlarmRecord, GantryAlarmRecordEto>();

        CreateMap<GantryClientWindproofNode, GantryClientWindproofNodeDto>();
        CreateMap<CreateUpdateGantryClientWindproofNodeDto, GantryClientWindproofNode>(MemberList.Destination);
        
        CreateMap<GantryClientRailClampNode, GantryClientRailClampNodeDto>();
        CreateMap<CreateUpdateGantryClientRailClampNodeDto, GantryClientRailClampNode>(MemberList.Destination);
        
        // Both the windproof and rail clamp record maps leave ClientName and NodeName unset for
        // later lookup.
        CreateMap<GantryWindproofRecord, GantryWindproofRecordDto>()
            .ForMember(x => x.ClientName, options => options.Ignore())
            .ForMember(x => x.NodeName, options => options.Ignore());
        CreateMap<GantryRailClampRecord, GantryRailClampRecordDto>()
            .ForMember(x => x.ClientName, options => options.Ignore())
            .ForMember(x => x.NodeName, options => options.Ignore());
    }
}
