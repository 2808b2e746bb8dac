/*
 * EF Core context with one set for each entity the repositories use. GantryAlarmRecord has no set
 * and so is not part of the model. The repository base reaches tables through Set<TEntity>(), and
 * the host's EnsureCreated builds the schema from this model. An entity left out here therefore
 * gets no table.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Faces;
using Zalvotia.Ics.Gantry.Records;

namespace Zalvotia.Ics.Gantry.EntityFrameworkCore;

public class GantryDbContext(DbContextOptions<GantryDbContext> options) : DbContext(options)
{
    public DbSet<GantryClient> GantryClients => Set<GantryClient>();
    public DbSet<GantryClientRailClampNode> GantryClientRailClampNodes => Set<GantryClientRailClampNode>();
    public DbSet<GantryClientWindproofNode> GantryClientWindproofNodes => Set<GantryClientWindproofNode>();
    public DbSet<GantryCurrentRecord> GantryCurrentRecords => Set<GantryCurrentRecord>();
    public DbSet<GantryRecord> GantryRecords => Set<GantryRecord>();
    public DbSet<GantryRailClampRecord> GantryRailClampRecords => Set<GantryRailClampRecord>();
    public DbSet<GantryWindproofRecord> GantryWindproofRecords => Set<GantryWindproofRecord>();
    public DbSet<GantryFaceRecord> GantryFaceRecords => Set<GantryFaceRecord>();
}
