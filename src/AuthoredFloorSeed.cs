public class AuthoredFloorSeed:FloorSeed
{
    //Since we are working off an authored floor, we don't need to do much seeding
    //at all. Seed data is unbridled creation data, but Authored floors are pre-
    //baked.
}
