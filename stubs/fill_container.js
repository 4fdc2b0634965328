// Firmware storage stand-in, part 2: creates the "firmware" container in Azurite (the stand-in for
// the Azure Blob Storage that holds the firmware), open to anonymous reads, and uploads every file
// of the given folder. Usage: node fill_container.js <folder> [blob endpoint]
const fs = require("fs");
const path = require("path");
const { BlobServiceClient, StorageSharedKeyCredential } = require("@azure/storage-blob");

const folder = process.argv[2];
const endpoint = process.argv[3] || "http://127.0.0.1:10000/devstoreaccount1";
// Azurite's published development account.
const credential = new StorageSharedKeyCredential("devstoreaccount1",
  "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==");

(async () => {
  const container = new BlobServiceClient(endpoint, credential).getContainerClient("firmware");
  await container.createIfNotExists({ access: "container" });
  for (const name of fs.readdirSync(folder)) {
    await container.getBlockBlobClient(name).uploadFile(path.join(folder, name));
    console.log("uploaded " + name);
  }
  console.log("firmwareStorageUrl: " + container.url);
})().catch(e => { console.error(e.message); process.exit(1); });
