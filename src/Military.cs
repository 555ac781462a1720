public enum Military
{
    driver,
    gunner,
}
