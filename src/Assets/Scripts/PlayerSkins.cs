// The characters of the store; Ch2 is the VIP character.
public enum PlayerSkins
{
    Ch1,
    Ch2,
    Ch3,
    Ch4,
    Ch5,
    Ch6
}
