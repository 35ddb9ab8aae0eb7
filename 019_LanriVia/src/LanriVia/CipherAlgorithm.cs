/// <summary>Encryption algorithm; the value is the /V entry of the encryption dictionary</summary>
internal enum CipherAlgorithm
{
	Rc4Bits40 = 1,
	Low = Rc4Bits40,
	Rc4Bits128 = 2,
	High = Rc4Bits128,
	AesBits256 = 5,
	VeryHigh = AesBits256
}

/// <summary>Crypt filter method of a 128 bit key</summary>
internal enum CryptFilterKind
{
	Rc4,
	RC4 = Rc4,
	Aes,
	AES = Aes
}
